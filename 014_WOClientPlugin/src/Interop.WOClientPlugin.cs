/*
 * Bridges a COM event source to .NET events. The wrapped object is treated as a connection point
 * container, and the first handler subscription looks up one connection point on it. Each event's
 * add accessor creates its own sink helper, advises the connection point with it, stores the
 * returned cookie and the handler in that helper, and appends the helper to one list shared by all
 * events. Each remove accessor finds the first helper holding an equal handler for its event,
 * unadvises that helper's cookie and drops it. When that was the last helper in the list, the
 * connection point is released and both fields are cleared, so a later add runs Init again; all
 * accessors lock on the instance because they share this state.
 */
namespace WOClientPlugin
{
internal sealed partial class __clsWOPlugin_EventProvider : WOClientPlugin.__clsWOPlugin_Event, System.IDisposable
{
    /// <summary>
    /// Set once by the constructor and read only by Init. It stays set after the connection point
    /// is released, which lets Init look the connection point up again on a later add.
    /// </summary>
    private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    /// <summary>
    /// Holds one sink helper per subscribed handler, across every event of this class, in
    /// subscription order. It is null before the first add and again after the last helper is
    /// removed; Init replaces it with a new empty list.
    /// </summary>
    private System.Collections.ArrayList m_aEventSinkHelpers;
    /// <summary>
    /// Null until the first add, and null again once the last helper is removed. The add accessors
    /// treat null as the signal to call Init.
    /// </summary>
    private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    /// <summary>
    /// Requires m_ConnectionPointContainer to have been set by the constructor. It is called only
    /// under the lock from an add accessor when m_ConnectionPoint is null, and the remove accessors
    /// always clear both fields together, so the list it replaces is already null and no advised
    /// helper is discarded.
    /// </summary>
    private void Init()
    {
        System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp;
        // FindConnectionPoint takes the interface id by ref, so the id has to be held in a local
        // variable rather than passed inline.
        System.Guid tmp2 = new System.Guid(new byte[] { 0xa0, 0xd1, 0xd5, 0x7d, 0xe3, 0xae, 0x95, 0x4c, 0x8d, 0x46, 0xf5, 0x2e, 0x2d, 0x2c, 0xfd, 0xb5 });
        m_ConnectionPointContainer.FindConnectionPoint(ref tmp2, out tmp);
        // Assigned only after the lookup returns, so if FindConnectionPoint throws,
        // m_ConnectionPoint stays null and the next add tries the lookup again.
        m_ConnectionPoint = tmp;
        // Created after the lookup succeeds; if the lookup throws, the list keeps its previous
        // null value.
        m_aEventSinkHelpers = new System.Collections.ArrayList();
    }

    /// <summary>
    /// Each handler added here gets its own COM connection. Its helper holds only
    /// m_ConnectedEventDelegate and leaves its other delegate fields null, which is how the remove
    /// accessors of other events skip it.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_ConnectedEventEventHandler ConnectedEvent
    {
        add
        {
            // Locks the instance because every event shares m_ConnectionPoint and
            // m_aEventSinkHelpers. Without the lock, two concurrent first subscriptions could both
            // run Init, and one helper could land in a list that is then replaced.
            lock (this)
            {
                // The field is null both on first use and after the last handler of any event was
                // removed. In either case Init looks up the connection point and starts a fresh
                // list.
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                // The value assigned here is overwritten by the out parameter of Advise.
                int copyOfCookie = new int();
                // Advise connects the helper as the event sink and returns a cookie identifying
                // this one connection. If Advise throws, the helper is never added to the list, so
                // the list holds only helpers that were advised.
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                // The cookie is the only handle for undoing this connection; the remove accessor
                // passes it to Unadvise.
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_ConnectedEventDelegate = value;
                // Adding the same handler twice creates two helpers and two connections, and each
                // remove call takes away only one of them.
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                // The list is null before any add and after the last helper was removed; in that
                // case removing does nothing.
                if (m_aEventSinkHelpers != null)
                {
                    // The count covers helpers of all events, not only this one, and is read
                    // before the removal below. A count of 1 therefore means the list is empty
                    // after RemoveAt.
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        // Delegate equality compares target and method, so removal needs a
                        // delegate equal to the one that was added. Helpers of other events have a
                        // null field here and are skipped; if no helper matches, the accessor
                        // returns without any change.
                        if (tmpSinkHelper.m_ConnectedEventDelegate != null && tmpSinkHelper.m_ConnectedEventDelegate.Equals(value))
                        {
                            // The helper leaves the list before Unadvise runs, so if Unadvise
                            // throws, the helper is already gone from the list.
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Example: with one ConnectedEvent handler and one ChatRequestEvent
                            // handler subscribed, count is 2, so removing the first only unadvises
                            // it and keeps the connection point. Removing the second then sees
                            // count 1 and takes the else branch.
                            if (count > 1)
                                break;
                            else
                            {
                                // Reached when the last helper is gone. The runtime callable
                                // wrapper for the connection point is released and both fields are
                                // cleared, so the next add on any event calls Init and advises on
                                // a freshly found connection point.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Ends the loop after the first match: the list has shrunk below the
                            // cached count and may now be null, so indexing on would fail.
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Follows the same subscription scheme as ConnectedEvent, with the handler stored in
    /// m_DisconnectedEventDelegate. An add here advises a new connection even when handlers of
    /// other events already hold one.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_DisconnectedEventEventHandler DisconnectedEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_DisconnectedEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        // Matches only helpers created by this event's add accessor, since only
                        // those have m_DisconnectedEventDelegate set.
                        if (tmpSinkHelper.m_DisconnectedEventDelegate != null && tmpSinkHelper.m_DisconnectedEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handlers are kept in m_ChatRequestEventDelegate of their own helper. Because the lock is on
    /// the instance, an add here waits for any add or remove on another event of the same object.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_ChatRequestEventEventHandler ChatRequestEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_ChatRequestEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        if (tmpSinkHelper.m_ChatRequestEventDelegate != null && tmpSinkHelper.m_ChatRequestEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            else
                            {
                                // Runs only when this removal emptied the shared list, whichever
                                // events the earlier handlers had belonged to.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Routes handlers to m_ContactFromWhosOnEventDelegate. The first add on this object, whichever
    /// event it targets, is the one that pays for the connection point lookup in Init.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_ContactFromWhosOnEventEventHandler ContactFromWhosOnEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_ContactFromWhosOnEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        if (tmpSinkHelper.m_ContactFromWhosOnEventDelegate != null && tmpSinkHelper.m_ContactFromWhosOnEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Uses the count taken before RemoveAt. With 3 helpers in the list, 3
                            // > 1 holds, so the connection point stays in use for the remaining
                            // two.
                            if (count > 1)
                                break;
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores handlers in m_UpdateContactClickedEventDelegate. Each subscription adds exactly one
    /// entry to the shared list and makes one Advise call on the connection point.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_UpdateContactClickedEventEventHandler UpdateContactClickedEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_UpdateContactClickedEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        if (tmpSinkHelper.m_UpdateContactClickedEventDelegate != null && tmpSinkHelper.m_UpdateContactClickedEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise is given the cookie saved by the add accessor, which
                            // identifies only this helper's connection, so the other helpers
                            // remain connected.
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores handlers in m_SearchContactClickedEventDelegate. Removing a handler that was never
    /// added leaves both the list and the connection point untouched.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_SearchContactClickedEventEventHandler SearchContactClickedEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_SearchContactClickedEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        if (tmpSinkHelper.m_SearchContactClickedEventDelegate != null && tmpSinkHelper.m_SearchContactClickedEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            else
                            {
                                // After this release the wrapper must not be used again, which is
                                // why m_ConnectionPoint is set to null right below.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses m_UpdatePluginSettingsEventDelegate. As with every event here, the helper is created
    /// before Advise, so the connection point receives a sink object for this single handler.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_UpdatePluginSettingsEventEventHandler UpdatePluginSettingsEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_UpdatePluginSettingsEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        // A null handler passed to remove never matches: a null field is skipped
                        // by the check, and Equals on a non-null delegate returns false for null.
                        if (tmpSinkHelper.m_UpdatePluginSettingsEventDelegate != null && tmpSinkHelper.m_UpdatePluginSettingsEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses m_ChatChangeEventDelegate. The add path calls Init only when m_ConnectionPoint is null,
    /// so later subscriptions reuse the connection point found by the first one.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_ChatChangeEventEventHandler ChatChangeEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_ChatChangeEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        if (tmpSinkHelper.m_ChatChangeEventDelegate != null && tmpSinkHelper.m_ChatChangeEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses m_CallbackChangeEventDelegate, a different field from the
    /// m_PluginCallbackChangeEventDelegate used by PluginCallbackChangeEvent. Removing from one of
    /// these events never touches helpers of the other.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_CallbackChangeEventEventHandler CallbackChangeEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_CallbackChangeEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        if (tmpSinkHelper.m_CallbackChangeEventDelegate != null && tmpSinkHelper.m_CallbackChangeEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses m_RequestOpenRecordEventDelegate. Helpers are appended to the end of the list and
    /// remove scans from the front, so among equal handlers the earliest subscription is removed
    /// first.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_RequestOpenRecordEventEventHandler RequestOpenRecordEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_RequestOpenRecordEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        if (tmpSinkHelper.m_RequestOpenRecordEventDelegate != null && tmpSinkHelper.m_RequestOpenRecordEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses m_SetConfigurationEventDelegate. Both accessors run entirely under the instance lock,
    /// including the COM calls to Advise and Unadvise.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_SetConfigurationEventEventHandler SetConfigurationEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_SetConfigurationEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        if (tmpSinkHelper.m_SetConfigurationEventDelegate != null && tmpSinkHelper.m_SetConfigurationEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses m_ShowConfigurationEventDelegate. Because removal relies on delegate equality, a new
    /// delegate built from the same method and target removes a subscription that was made with an
    /// earlier delegate.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_ShowConfigurationEventEventHandler ShowConfigurationEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_ShowConfigurationEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        if (tmpSinkHelper.m_ShowConfigurationEventDelegate != null && tmpSinkHelper.m_ShowConfigurationEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses m_ContactFromPluginEventDelegate. A handler subscribed to both this event and
    /// ContactFromWhosOnEvent gets two separate helpers, one per event.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_ContactFromPluginEventEventHandler ContactFromPluginEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_ContactFromPluginEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        if (tmpSinkHelper.m_ContactFromPluginEventDelegate != null && tmpSinkHelper.m_ContactFromPluginEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // When count is 1 here, the handler just removed was the only
                            // subscription left on the object, for any event.
                            if (count > 1)
                                break;
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses m_PluginReadyEventDelegate. If Init or Advise throws during this add, the exception
    /// leaves the accessor and the lock is released on the way out.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_PluginReadyEventEventHandler PluginReadyEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_PluginReadyEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        if (tmpSinkHelper.m_PluginReadyEventDelegate != null && tmpSinkHelper.m_PluginReadyEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses m_PluginLoggedInEventDelegate. A remove after the last helper of any event was dropped
    /// finds m_aEventSinkHelpers null and returns at once.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_PluginLoggedInEventEventHandler PluginLoggedInEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_PluginLoggedInEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        if (tmpSinkHelper.m_PluginLoggedInEventDelegate != null && tmpSinkHelper.m_PluginLoggedInEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses m_PluginSearchResultEventDelegate. The cookie obtained at add time is kept only on the
    /// helper, so the list entry is the only way back to it.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_PluginSearchResultEventEventHandler PluginSearchResultEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_PluginSearchResultEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        if (tmpSinkHelper.m_PluginSearchResultEventDelegate != null && tmpSinkHelper.m_PluginSearchResultEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses m_PluginErrorEventDelegate. Each add call ends with one more helper in the shared list,
    /// whatever the list held before, including after a full release.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_PluginErrorEventEventHandler PluginErrorEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_PluginErrorEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        if (tmpSinkHelper.m_PluginErrorEventDelegate != null && tmpSinkHelper.m_PluginErrorEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses m_PluginCallbackChangeEventDelegate. See CallbackChangeEvent for the sibling field with
    /// a similar name, which this event never reads.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_PluginCallbackChangeEventEventHandler PluginCallbackChangeEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_PluginCallbackChangeEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        if (tmpSinkHelper.m_PluginCallbackChangeEventDelegate != null && tmpSinkHelper.m_PluginCallbackChangeEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses m_PluginConfigurationChangeEventDelegate. Example: subscribing one handler here while
    /// nothing else is subscribed gives a list of 1, and removing it then releases the connection
    /// point and clears both fields.
    /// </summary>
    public event WOClientPlugin.__clsWOPlugin_PluginConfigurationChangeEventEventHandler PluginConfigurationChangeEvent
    {
        add
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                __clsWOPlugin_SinkHelper tmpSinkHelper = new __clsWOPlugin_SinkHelper();
                int copyOfCookie = new int();
                m_ConnectionPoint.Advise(tmpSinkHelper, out copyOfCookie);
                tmpSinkHelper.m_dwCookie = copyOfCookie;
                tmpSinkHelper.m_PluginConfigurationChangeEventDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        __clsWOPlugin_SinkHelper tmpSinkHelper = (__clsWOPlugin_SinkHelper)m_aEventSinkHelpers[index];
                        if (tmpSinkHelper.m_PluginConfigurationChangeEventDelegate != null && tmpSinkHelper.m_PluginConfigurationChangeEventDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only stores the source object as a connection point container; no connection point is looked
    /// up until the first handler is added. The cast throws InvalidCastException if the object does
    /// not implement that interface.
    /// </summary>
    public __clsWOPlugin_EventProvider(object obj)
    {
        m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)obj;
    }

    /// <summary>
    /// Calls the class's Finalize method for cleanup, then tells the garbage collector not to run
    /// the finalizer for this instance again.
    /// </summary>
    public void Dispose()
    {
        Finalize();
        System.GC.SuppressFinalize(this);
    }
}
}
