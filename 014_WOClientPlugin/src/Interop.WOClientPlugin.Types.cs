// The rest of the interop assembly of the chat client's plug-in broker (WOClientPlugin): the types
// that frmCRM2011, MSD2011 and __clsWOPlugin_EventProvider use, declared as the type library import
// declares them. The class behind clsWOPlugin is the broker's own.
using System;
using System.Runtime.InteropServices;

namespace WOClientPlugin
{
    /// <summary>
    /// There is one delegate type for each method of the source interface __clsWOPlugin, with the
    /// same parameters, so the sink helper can pass each call to a handler unchanged. ref
    /// parameters let a handler change values on their way back to the broker.
    /// </summary>
    public delegate void __clsWOPlugin_ConnectedEventEventHandler();
    public delegate void __clsWOPlugin_DisconnectedEventEventHandler();
    public delegate void __clsWOPlugin_ChatRequestEventEventHandler();
    public delegate void __clsWOPlugin_ContactFromWhosOnEventEventHandler(ref tpVisitorContact VisitorContact);
    public delegate void __clsWOPlugin_UpdateContactClickedEventEventHandler(ref tpVisitorContact VisitorContact);
    public delegate void __clsWOPlugin_SearchContactClickedEventEventHandler(ref string ContactType, ref string SearchFor);
    public delegate void __clsWOPlugin_UpdatePluginSettingsEventEventHandler(ref string PluginName, ref string User, ref string Password, ref string URL, ref string Data);
    public delegate void __clsWOPlugin_ChatChangeEventEventHandler(ref tpVisitorContact VisitorContact, ref tpChatSession ChatSession);
    public delegate void __clsWOPlugin_CallbackChangeEventEventHandler(ref tpVisitorContact VisitorContact, ref tpCallback CallbackSession);
    public delegate void __clsWOPlugin_RequestOpenRecordEventEventHandler(ref tpVisitorContact VisitorContact);
    public delegate void __clsWOPlugin_SetConfigurationEventEventHandler();
    public delegate void __clsWOPlugin_ShowConfigurationEventEventHandler(ref string PluginName);
    public delegate void __clsWOPlugin_ContactFromPluginEventEventHandler();
    public delegate void __clsWOPlugin_PluginReadyEventEventHandler();
    public delegate void __clsWOPlugin_PluginLoggedInEventEventHandler();
    public delegate void __clsWOPlugin_PluginSearchResultEventEventHandler();
    public delegate void __clsWOPlugin_PluginErrorEventEventHandler();
    public delegate void __clsWOPlugin_PluginCallbackChangeEventEventHandler();
    public delegate void __clsWOPlugin_PluginConfigurationChangeEventEventHandler();

    /// <summary>The broker's source interface: the sink that each connection point calls.</summary>
    [ComImport, Guid("7dd5d1a0-aee3-4c95-8d46-f52e2d2cfdb5"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface __clsWOPlugin
    {
        /// <summary>
        /// The broker fires these through IDispatch by DispId, not by name or position, so each
        /// number must stay with its method.
        /// </summary>
        [DispId(1)] void ConnectedEvent();
        [DispId(2)] void DisconnectedEvent();
        [DispId(3)] void ChatRequestEvent();
        [DispId(4)] void ContactFromWhosOnEvent(ref tpVisitorContact VisitorContact);
        [DispId(5)] void UpdateContactClickedEvent(ref tpVisitorContact VisitorContact);
        [DispId(6)] void SearchContactClickedEvent(ref string ContactType, ref string SearchFor);
        [DispId(7)] void UpdatePluginSettingsEvent(ref string PluginName, ref string User, ref string Password, ref string URL, ref string Data);
        [DispId(8)] void ChatChangeEvent(ref tpVisitorContact VisitorContact, ref tpChatSession ChatSession);
        [DispId(9)] void CallbackChangeEvent(ref tpVisitorContact VisitorContact, ref tpCallback CallbackSession);
        [DispId(10)] void RequestOpenRecordEvent(ref tpVisitorContact VisitorContact);
        [DispId(11)] void SetConfigurationEvent();
        [DispId(12)] void ShowConfigurationEvent(ref string PluginName);
        [DispId(13)] void ContactFromPluginEvent();
        [DispId(14)] void PluginReadyEvent();
        [DispId(15)] void PluginLoggedInEvent();
        [DispId(16)] void PluginSearchResultEvent();
        [DispId(17)] void PluginErrorEvent();
        [DispId(18)] void PluginCallbackChangeEvent();
        [DispId(19)] void PluginConfigurationChangeEvent();
    }

    /// <summary>
    /// ComEventInterface makes the runtime send add and remove on these events to
    /// __clsWOPlugin_EventProvider, which connects __clsWOPlugin_SinkHelper objects.
    /// ComVisible(false) keeps this interface out of what COM sees.
    /// </summary>
    [ComVisible(false), ComEventInterface(typeof(__clsWOPlugin), typeof(__clsWOPlugin_EventProvider))]
    public interface __clsWOPlugin_Event
    {
        /// <summary>
        /// Each event's name matches a method of __clsWOPlugin, and its handler type is the
        /// delegate of the same name.
        /// </summary>
        event __clsWOPlugin_ConnectedEventEventHandler ConnectedEvent;
        event __clsWOPlugin_DisconnectedEventEventHandler DisconnectedEvent;
        event __clsWOPlugin_ChatRequestEventEventHandler ChatRequestEvent;
        event __clsWOPlugin_ContactFromWhosOnEventEventHandler ContactFromWhosOnEvent;
        event __clsWOPlugin_UpdateContactClickedEventEventHandler UpdateContactClickedEvent;
        event __clsWOPlugin_SearchContactClickedEventEventHandler SearchContactClickedEvent;
        event __clsWOPlugin_UpdatePluginSettingsEventEventHandler UpdatePluginSettingsEvent;
        event __clsWOPlugin_ChatChangeEventEventHandler ChatChangeEvent;
        event __clsWOPlugin_CallbackChangeEventEventHandler CallbackChangeEvent;
        event __clsWOPlugin_RequestOpenRecordEventEventHandler RequestOpenRecordEvent;
        event __clsWOPlugin_SetConfigurationEventEventHandler SetConfigurationEvent;
        event __clsWOPlugin_ShowConfigurationEventEventHandler ShowConfigurationEvent;
        event __clsWOPlugin_ContactFromPluginEventEventHandler ContactFromPluginEvent;
        event __clsWOPlugin_PluginReadyEventEventHandler PluginReadyEvent;
        event __clsWOPlugin_PluginLoggedInEventEventHandler PluginLoggedInEvent;
        event __clsWOPlugin_PluginSearchResultEventEventHandler PluginSearchResultEvent;
        event __clsWOPlugin_PluginErrorEventEventHandler PluginErrorEvent;
        event __clsWOPlugin_PluginCallbackChangeEventEventHandler PluginCallbackChangeEvent;
        event __clsWOPlugin_PluginConfigurationChangeEventEventHandler PluginConfigurationChangeEvent;
    }

    /// <summary>
    /// This dual interface carries no DispId attributes, so early-bound calls go through its
    /// vtable, whose slots follow declaration order. Reordering, inserting or removing methods
    /// shifts the slots.
    /// </summary>
    [ComImport, Guid("1b8d3f42-6c1e-4a57-9d0b-3e6f2a7c5d10"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface _clsWOPlugin
    {
        void PluginConfigurationChange(ref string PluginName, ref string Setting);
        void ContactFromPlugin(ref tpVisitorContact VisitorContact);
        void PluginSearchResult(ref string SearchedText, ref string ContactType, ref Array Results);
        void NotifyPluginLoggedIn(ref string PluginName);
        /// <summary>
        /// All arguments go by ref, as declared for COM, so each caller must pass a variable, not a
        /// literal or a property.
        /// </summary>
        void NotifyPluginError(ref string PluginName, ref PluginError ErrorCode, ref string ErrorText);
    }

    /// <summary>
    /// It carries the same Guid as _clsWOPlugin, so a cast to it asks COM for that same dual
    /// interface; on top of those methods it adds the events of __clsWOPlugin_Event.
    /// </summary>
    [ComImport, Guid("1b8d3f42-6c1e-4a57-9d0b-3e6f2a7c5d10")]
    public interface clsWOPlugin : _clsWOPlugin, __clsWOPlugin_Event
    {
    }

    /// <summary>
    /// It declares no members, so through it only the object's identity and casts to other
    /// interfaces are available.
    /// </summary>
    [ComImport, Guid("5e2c9a17-0d4b-4f63-b8a1-7c9e3d2f6b84")]
    public interface clsPluginFactory
    {
    }

    /// <summary>
    /// ClassInterfaceType.None keeps the runtime from generating a class interface, so COM sees the
    /// helper only as __clsWOPlugin, the sink the broker calls.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class __clsWOPlugin_SinkHelper : __clsWOPlugin
    {
        /// <summary>
        /// This is the cookie the connection point returned when this sink was advised; Finalize
        /// passes it to Unadvise to end exactly this connection.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Each field holds the handler for the method of the same name below, or null when none is
        /// set.
        /// </summary>
        public __clsWOPlugin_ConnectedEventEventHandler m_ConnectedEventDelegate;
        public __clsWOPlugin_DisconnectedEventEventHandler m_DisconnectedEventDelegate;
        public __clsWOPlugin_ChatRequestEventEventHandler m_ChatRequestEventDelegate;
        public __clsWOPlugin_ContactFromWhosOnEventEventHandler m_ContactFromWhosOnEventDelegate;
        public __clsWOPlugin_UpdateContactClickedEventEventHandler m_UpdateContactClickedEventDelegate;
        public __clsWOPlugin_SearchContactClickedEventEventHandler m_SearchContactClickedEventDelegate;
        public __clsWOPlugin_UpdatePluginSettingsEventEventHandler m_UpdatePluginSettingsEventDelegate;
        public __clsWOPlugin_ChatChangeEventEventHandler m_ChatChangeEventDelegate;
        public __clsWOPlugin_CallbackChangeEventEventHandler m_CallbackChangeEventDelegate;
        public __clsWOPlugin_RequestOpenRecordEventEventHandler m_RequestOpenRecordEventDelegate;
        public __clsWOPlugin_SetConfigurationEventEventHandler m_SetConfigurationEventDelegate;
        public __clsWOPlugin_ShowConfigurationEventEventHandler m_ShowConfigurationEventDelegate;
        public __clsWOPlugin_ContactFromPluginEventEventHandler m_ContactFromPluginEventDelegate;
        public __clsWOPlugin_PluginReadyEventEventHandler m_PluginReadyEventDelegate;
        public __clsWOPlugin_PluginLoggedInEventEventHandler m_PluginLoggedInEventDelegate;
        public __clsWOPlugin_PluginSearchResultEventEventHandler m_PluginSearchResultEventDelegate;
        public __clsWOPlugin_PluginErrorEventEventHandler m_PluginErrorEventDelegate;
        public __clsWOPlugin_PluginCallbackChangeEventEventHandler m_PluginCallbackChangeEventDelegate;
        public __clsWOPlugin_PluginConfigurationChangeEventEventHandler m_PluginConfigurationChangeEventDelegate;

        public void ConnectedEvent()
        {
            // With no handler the call returns without doing anything, so the broker can fire an
            // event that no one listens to; every method below makes the same check.
            if (m_ConnectedEventDelegate != null)
                m_ConnectedEventDelegate();
        }
        public void DisconnectedEvent()
        {
            if (m_DisconnectedEventDelegate != null)
                m_DisconnectedEventDelegate();
        }
        public void ChatRequestEvent()
        {
            if (m_ChatRequestEventDelegate != null)
                m_ChatRequestEventDelegate();
        }
        public void ContactFromWhosOnEvent(ref tpVisitorContact VisitorContact)
        {
            // Passing VisitorContact by ref lets changes the handler makes reach the broker's side
            // once the call returns.
            if (m_ContactFromWhosOnEventDelegate != null)
                m_ContactFromWhosOnEventDelegate(ref VisitorContact);
        }
        public void UpdateContactClickedEvent(ref tpVisitorContact VisitorContact)
        {
            if (m_UpdateContactClickedEventDelegate != null)
                m_UpdateContactClickedEventDelegate(ref VisitorContact);
        }
        public void SearchContactClickedEvent(ref string ContactType, ref string SearchFor)
        {
            if (m_SearchContactClickedEventDelegate != null)
                m_SearchContactClickedEventDelegate(ref ContactType, ref SearchFor);
        }
        public void UpdatePluginSettingsEvent(ref string PluginName, ref string User, ref string Password, ref string URL, ref string Data)
        {
            if (m_UpdatePluginSettingsEventDelegate != null)
                m_UpdatePluginSettingsEventDelegate(ref PluginName, ref User, ref Password, ref URL, ref Data);
        }
        public void ChatChangeEvent(ref tpVisitorContact VisitorContact, ref tpChatSession ChatSession)
        {
            // Both structs go to the handler by ref, so it may change the contact and the session
            // together.
            if (m_ChatChangeEventDelegate != null)
                m_ChatChangeEventDelegate(ref VisitorContact, ref ChatSession);
        }
        public void CallbackChangeEvent(ref tpVisitorContact VisitorContact, ref tpCallback CallbackSession)
        {
            if (m_CallbackChangeEventDelegate != null)
                m_CallbackChangeEventDelegate(ref VisitorContact, ref CallbackSession);
        }
        public void RequestOpenRecordEvent(ref tpVisitorContact VisitorContact)
        {
            if (m_RequestOpenRecordEventDelegate != null)
                m_RequestOpenRecordEventDelegate(ref VisitorContact);
        }
        public void SetConfigurationEvent()
        {
            if (m_SetConfigurationEventDelegate != null)
                m_SetConfigurationEventDelegate();
        }
        public void ShowConfigurationEvent(ref string PluginName)
        {
            if (m_ShowConfigurationEventDelegate != null)
                m_ShowConfigurationEventDelegate(ref PluginName);
        }
        public void ContactFromPluginEvent()
        {
            if (m_ContactFromPluginEventDelegate != null)
                m_ContactFromPluginEventDelegate();
        }
        public void PluginReadyEvent()
        {
            if (m_PluginReadyEventDelegate != null)
                m_PluginReadyEventDelegate();
        }
        public void PluginLoggedInEvent()
        {
            if (m_PluginLoggedInEventDelegate != null)
                m_PluginLoggedInEventDelegate();
        }
        public void PluginSearchResultEvent()
        {
            if (m_PluginSearchResultEventDelegate != null)
                m_PluginSearchResultEventDelegate();
        }
        public void PluginErrorEvent()
        {
            if (m_PluginErrorEventDelegate != null)
                m_PluginErrorEventDelegate();
        }
        public void PluginCallbackChangeEvent()
        {
            if (m_PluginCallbackChangeEventDelegate != null)
                m_PluginCallbackChangeEventDelegate();
        }
        public void PluginConfigurationChangeEvent()
        {
            if (m_PluginConfigurationChangeEventDelegate != null)
                m_PluginConfigurationChangeEventDelegate();
        }
    }

    internal sealed partial class __clsWOPlugin_EventProvider
    {
        /// <summary>
        /// Ends every connection still advised and releases the connection point. Dispose calls it.
        /// </summary>
        public void Finalize()
        {
            // Holding the lock on the provider makes any other code that locks the same object
            // wait until teardown ends.
            lock (this)
            {
                // A repeated call finds the connection point already null and returns at once, so
                // teardown runs only while a connection point is held.
                if (m_ConnectionPoint == null)
                    return;
                // Every sink is unadvised with its own cookie before the connection point is
                // released, because Unadvise is called through that connection point and cannot be
                // used after the release.
                foreach (__clsWOPlugin_SinkHelper tmpSinkHelper in m_aEventSinkHelpers)
                    m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                // ReleaseComObject drops the wrapper's reference to the connection point now
                // instead of at garbage collection.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                // The sink list is cleared together with the connection point, so neither is left
                // pointing at ended connections.
                m_aEventSinkHelpers = null;
            }
        }
    }

    /// <summary>
    /// The events pass this struct by ref. Structs use sequential layout by default, so the order
    /// of these fields is the order in which they are marshaled and must be kept.
    /// </summary>
    public struct tpVisitorContact
    {
        public string City;
        public string Company;
        public string Country;
        public string CRMID;
        public string CRMType;
        public string Domain;
        public string Email;
        public string Fax;
        public string FormData;
        public string FriendlyName;
        public string IP;
        public string Notes;
        public string OldCRMID;
        public string OldCRMType;
        public string ParentID;
        public string Phone;
        public string PostalCode;
        public string SiteKey;
        public string State;
        public string Street;
        public string UserName;
        public string WebAddress;
    }

    /// <summary>
    /// It declares no names, so a ChatStates value is only the underlying int the broker sends.
    /// </summary>
    public enum ChatStates
    {
    }

    public struct tpChatSession
    {
        /// <summary>
        /// Like the other fields, these two are part of the sequential layout, so their position in
        /// the struct is part of what is marshaled.
        /// </summary>
        public DateTime ChatStarted;
        public DateTime ChatFinished;
        public ChatStates ChatState;
        public string ChatUID;
        public string Domain;
        public string IP;
        public string OperatorName;
        public string RequestedDepartment;
        public string RequestedLanguage;
        public string RequestedSkills;
        public string SiteKey;
        public string SurveyData;
        public string Text;
        public string UserName;
        public string VisitorName;
    }

    /// <summary>
    /// It has no fields, so CallbackChangeEvent and its delegate carry no callback data through it.
    /// </summary>
    public struct tpCallback
    {
    }

    public enum PluginError
    {
        /// <summary>
        /// Values are numbered from zero: errUnknown is 0 and errNoContacts is 1, which are the
        /// values NotifyPluginError passes as ErrorCode.
        /// </summary>
        errUnknown,
        errNoContacts
    }
}
