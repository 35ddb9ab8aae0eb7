// Stand-in for the chat client's plug-in broker (the class behind the WOClientPlugin interop's
// clsWOPlugin): each object is one plug-in's connection to the chat client. The chat client side
// (stubs/WOClientPluginHost) raises the plug-in's events through the methods below; the plug-in's
// calls to the broker are recorded in Calls. Events reach the plug-in the way they reach a COM
// object's subscribers: through the interop's event provider, over this object's connection point.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace WOClientPlugin
{
    public class clsWOPluginClass : clsWOPlugin, IConnectionPointContainer
    {
        /// <summary>Every broker object created so far, oldest first.</summary>
        public static readonly List<clsWOPluginClass> Instances = new List<clsWOPluginClass>();

        /// <summary>The plug-in's calls, in order: the method name followed by its arguments.</summary>
        public readonly List<object[]> Calls = new List<object[]>();

        private readonly SourcePoint Point;
        // A window of the thread that created this object, the thread of the plug-in's message loop.
        private readonly System.Windows.Forms.Control PluginThread = new System.Windows.Forms.Control();
        private readonly __clsWOPlugin_Event Events;

        public clsWOPluginClass()
        {
            Point = new SourcePoint(this);
            PluginThread.CreateControl();
            // The runtime builds the event provider named by the event interface for a COM object.
            ComEventInterfaceAttribute A = (ComEventInterfaceAttribute)typeof(__clsWOPlugin_Event).GetCustomAttributes(typeof(ComEventInterfaceAttribute), false)[0];
            Events = (__clsWOPlugin_Event)Activator.CreateInstance(A.EventProvider, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { this }, null);
            lock (Instances)
                Instances.Add(this);
        }

        /// <summary>Number of handlers the plug-in has attached.</summary>
        public int SinkCount
        {
            get { lock (Point.Sinks) return Point.Sinks.Count; }
        }

        public object[][] GetCalls(string Method)
        {
            lock (Calls)
                return Calls.FindAll(C => (string)C[0] == Method).ToArray();
        }

        private void Record(params object[] Call)
        {
            lock (Calls)
                Calls.Add(Call);
        }

        public void PluginConfigurationChange(ref string PluginName, ref string Setting) { Record("PluginConfigurationChange", PluginName, Setting); }
        public void ContactFromPlugin(ref tpVisitorContact VisitorContact) { Record("ContactFromPlugin", VisitorContact); }
        public void PluginSearchResult(ref string SearchedText, ref string ContactType, ref Array Results) { Record("PluginSearchResult", SearchedText, ContactType, Results); }
        public void NotifyPluginLoggedIn(ref string PluginName) { Record("NotifyPluginLoggedIn", PluginName); }
        public void NotifyPluginError(ref string PluginName, ref PluginError ErrorCode, ref string ErrorText) { Record("NotifyPluginError", PluginName, ErrorCode, ErrorText); }

        // The chat client's side: each raises one event on every advised sink, from the caller's thread.
        // Disconnected is delivered in the plug-in's own message loop, which it then ends.
        public void Disconnected() { PluginThread.Invoke((Action)(() => Raise(S => S.DisconnectedEvent()))); }
        public void ContactFromWhosOn(tpVisitorContact V) { Raise(S => S.ContactFromWhosOnEvent(ref V)); }
        public void UpdateContactClicked(tpVisitorContact V) { Raise(S => S.UpdateContactClickedEvent(ref V)); }
        public void RequestOpenRecord(tpVisitorContact V) { Raise(S => S.RequestOpenRecordEvent(ref V)); }
        public void SearchContactClicked(string ContactType, string SearchFor) { Raise(S => S.SearchContactClickedEvent(ref ContactType, ref SearchFor)); }
        public void UpdatePluginSettings(string PluginName, string User, string Password, string URL, string Data) { Raise(S => S.UpdatePluginSettingsEvent(ref PluginName, ref User, ref Password, ref URL, ref Data)); }
        public void ChatChange(tpVisitorContact V, tpChatSession Chat) { Raise(S => S.ChatChangeEvent(ref V, ref Chat)); }
        public void CallbackChange(tpVisitorContact V, tpCallback Callback) { Raise(S => S.CallbackChangeEvent(ref V, ref Callback)); }
        public void ShowConfiguration(string PluginName) { Raise(S => S.ShowConfigurationEvent(ref PluginName)); }

        private void Raise(Action<__clsWOPlugin> Call)
        {
            List<__clsWOPlugin> Sinks;
            lock (Point.Sinks)
                Sinks = new List<__clsWOPlugin>(Point.Sinks.Values);
            foreach (__clsWOPlugin S in Sinks)
                Call(S);
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(__clsWOPlugin).GUID)
                throw new COMException("No connection point for " + riid, unchecked((int)0x80040200));
            ppCP = Point;
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotImplementedException(); }

        // Removing the last handler makes the provider release its connection point as a COM object;
        // this one is managed and has nothing to release.
        private static void Detach(Action Remove)
        {
            try { Remove(); }
            catch (ArgumentException) { }
        }

        public event __clsWOPlugin_ConnectedEventEventHandler ConnectedEvent { add { Events.ConnectedEvent += value; } remove { Detach(() => Events.ConnectedEvent -= value); } }
        public event __clsWOPlugin_DisconnectedEventEventHandler DisconnectedEvent { add { Events.DisconnectedEvent += value; } remove { Detach(() => Events.DisconnectedEvent -= value); } }
        public event __clsWOPlugin_ChatRequestEventEventHandler ChatRequestEvent { add { Events.ChatRequestEvent += value; } remove { Detach(() => Events.ChatRequestEvent -= value); } }
        public event __clsWOPlugin_ContactFromWhosOnEventEventHandler ContactFromWhosOnEvent { add { Events.ContactFromWhosOnEvent += value; } remove { Detach(() => Events.ContactFromWhosOnEvent -= value); } }
        public event __clsWOPlugin_UpdateContactClickedEventEventHandler UpdateContactClickedEvent { add { Events.UpdateContactClickedEvent += value; } remove { Detach(() => Events.UpdateContactClickedEvent -= value); } }
        public event __clsWOPlugin_SearchContactClickedEventEventHandler SearchContactClickedEvent { add { Events.SearchContactClickedEvent += value; } remove { Detach(() => Events.SearchContactClickedEvent -= value); } }
        public event __clsWOPlugin_UpdatePluginSettingsEventEventHandler UpdatePluginSettingsEvent { add { Events.UpdatePluginSettingsEvent += value; } remove { Detach(() => Events.UpdatePluginSettingsEvent -= value); } }
        public event __clsWOPlugin_ChatChangeEventEventHandler ChatChangeEvent { add { Events.ChatChangeEvent += value; } remove { Detach(() => Events.ChatChangeEvent -= value); } }
        public event __clsWOPlugin_CallbackChangeEventEventHandler CallbackChangeEvent { add { Events.CallbackChangeEvent += value; } remove { Detach(() => Events.CallbackChangeEvent -= value); } }
        public event __clsWOPlugin_RequestOpenRecordEventEventHandler RequestOpenRecordEvent { add { Events.RequestOpenRecordEvent += value; } remove { Detach(() => Events.RequestOpenRecordEvent -= value); } }
        public event __clsWOPlugin_SetConfigurationEventEventHandler SetConfigurationEvent { add { Events.SetConfigurationEvent += value; } remove { Detach(() => Events.SetConfigurationEvent -= value); } }
        public event __clsWOPlugin_ShowConfigurationEventEventHandler ShowConfigurationEvent { add { Events.ShowConfigurationEvent += value; } remove { Detach(() => Events.ShowConfigurationEvent -= value); } }
        public event __clsWOPlugin_ContactFromPluginEventEventHandler ContactFromPluginEvent { add { Events.ContactFromPluginEvent += value; } remove { Detach(() => Events.ContactFromPluginEvent -= value); } }
        public event __clsWOPlugin_PluginReadyEventEventHandler PluginReadyEvent { add { Events.PluginReadyEvent += value; } remove { Detach(() => Events.PluginReadyEvent -= value); } }
        public event __clsWOPlugin_PluginLoggedInEventEventHandler PluginLoggedInEvent { add { Events.PluginLoggedInEvent += value; } remove { Detach(() => Events.PluginLoggedInEvent -= value); } }
        public event __clsWOPlugin_PluginSearchResultEventEventHandler PluginSearchResultEvent { add { Events.PluginSearchResultEvent += value; } remove { Detach(() => Events.PluginSearchResultEvent -= value); } }
        public event __clsWOPlugin_PluginErrorEventEventHandler PluginErrorEvent { add { Events.PluginErrorEvent += value; } remove { Detach(() => Events.PluginErrorEvent -= value); } }
        public event __clsWOPlugin_PluginCallbackChangeEventEventHandler PluginCallbackChangeEvent { add { Events.PluginCallbackChangeEvent += value; } remove { Detach(() => Events.PluginCallbackChangeEvent -= value); } }
        public event __clsWOPlugin_PluginConfigurationChangeEventEventHandler PluginConfigurationChangeEvent { add { Events.PluginConfigurationChangeEvent += value; } remove { Detach(() => Events.PluginConfigurationChangeEvent -= value); } }

        /// <summary>The connection point for the broker's source interface __clsWOPlugin.</summary>
        private sealed class SourcePoint : IConnectionPoint
        {
            public readonly Dictionary<int, __clsWOPlugin> Sinks = new Dictionary<int, __clsWOPlugin>();
            private readonly clsWOPluginClass Owner;
            private int LastCookie;

            public SourcePoint(clsWOPluginClass Owner)
            {
                this.Owner = Owner;
            }

            public void Advise(object pUnkSink, out int pdwCookie)
            {
                lock (Sinks)
                {
                    pdwCookie = ++LastCookie;
                    // A sink that does not implement __clsWOPlugin makes this stub throw
                    // InvalidCastException, and the sink is not added. A COM connection point, by
                    // its contract, reports this from Advise as CONNECT_E_CANNOTCONNECT instead.
                    Sinks.Add(pdwCookie, (__clsWOPlugin)pUnkSink);
                }
            }

            public void Unadvise(int dwCookie)
            {
                // This stub ignores an unknown or already removed cookie without any error. COM's
                // connection-point contract has Unadvise return CONNECT_E_NOCONNECTION for such a
                // cookie.
                lock (Sinks)
                    Sinks.Remove(dwCookie);
            }

            public void GetConnectionInterface(out Guid pIID) { pIID = typeof(__clsWOPlugin).GUID; }
            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { ppCPC = Owner; }
            public void EnumConnections(out IEnumConnections ppEnum) { throw new NotImplementedException(); }
        }
    }
}
