// Stand-in for the core of the maker's GenericUI framework (the GUI interfaces and the message
// exchange between the controls of a DTM user interface), which is not to be had here. It keeps
// only what the user-interface module calls.
using System.Collections.Generic;
using ZenbeFen.Frameworks.GenericUI.Core;

namespace ZenbeFen.Frameworks.GenericUI.Core
{
    public interface IGuiMessage
    {
        object Source { get; }
    }

    /// <summary>
    /// A message whose sender may set itself as its source.
    /// </summary>
    public abstract class GuiMessage : IGuiMessage
    {
        public object Source { get; set; }
    }

    public interface IGuiInteractionClient
    {
        void ReceiveMessage(IGuiMessage message);
    }

    /// <summary>
    /// Hands each message sent on to every registered client.
    /// </summary>
    public interface IGuiInteractionManager
    {
        void RegisterClient(IGuiInteractionClient client);

        void SendMessage(IGuiMessage message);
    }

    /// <summary>
    /// A control of a layout that joins the message exchange of its user interface.
    /// </summary>
    public interface IGuiComponent
    {
        void Initialize(IGuiInteractionManager manager);
    }

    public interface IDisposedProperty
    {
        bool IsDisposed { get; }
    }
}

namespace ZenbeFen.Frameworks.GenericUI.Logic
{
    public class GuiInteractionManager : IGuiInteractionManager
    {
        private readonly List<IGuiInteractionClient> _clients = new List<IGuiInteractionClient>();

        public void RegisterClient(IGuiInteractionClient client)
        {
            _clients.Add(client);
        }

        public void SendMessage(IGuiMessage message)
        {
            foreach (IGuiInteractionClient client in _clients.ToArray())
                client.ReceiveMessage(message);
        }
    }
}

namespace ZenbeFen.Frameworks.GenericUI.Logic.Messages
{
    /// <summary>
    /// Asks the identification area to show the given menu of the device model.
    /// </summary>
    public class GuiDtmIdentificationAreaUpdateContentMessage : GuiMessage
    {
        public GuiDtmIdentificationAreaUpdateContentMessage(string dtmIdentificationAreaMenu, string rootMenuAccess)
        {
            DtmIdentificationAreaMenu = dtmIdentificationAreaMenu;
            RootMenuAccess = rootMenuAccess;
        }

        public string DtmIdentificationAreaMenu { get; private set; }

        public string RootMenuAccess { get; private set; }
    }
}
