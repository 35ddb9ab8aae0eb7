/*
 * Exposes a document's passwords, permission switches, encryption level and crypt filter kind as
 * properties that read and write one EncryptionHandler held in a field. Each permission switch
 * reads Flags, sets or clears one bit, and writes Flags back, and Flags in turn calls the
 * handler's permission getter and setter. Suspend moves the handler aside and leaves the field
 * null, and Resume puts it back. Every accessor that reaches the handler must therefore only be
 * used while not suspended.
 */
using System;
using System.Xml.Schema;
using Microsoft.Win32;
using System.Security.Cryptography;

#pragma warning disable 3021
namespace LanriVia
{
    internal class ElementStyle2
    {
        private String captionText;
        private String descriptionText;
        private EncryptionHandler handler;
        private PdfContext context;
        /// <summary>
        /// Holds the detached handler between Suspend and Resume, and only has meaning while
        /// suspended is true.
        /// </summary>
        private EncryptionHandler savedHandler;

        private bool suspended;

        internal void Suspend()
        {
            // The guard keeps a second Suspend from overwriting the saved handler with the null it
            // just left behind.
            if (!suspended) {
                suspended = true;
                savedHandler = handler;
                handler = null;
            }
        }

        internal void Resume()
        {
            // The guard keeps a Resume with no prior Suspend from replacing the live handler with
            // a stale or null saved one; a handler assigned through Children while suspended is
            // replaced here by the saved one.
            if (suspended) {
                suspended = false;
                handler = savedHandler;
            }
        }

        internal bool IsAttached
        {
            get
            {
                // Returns false while suspended or when no handler is set; otherwise the handler's
                // own authorization decides.
                if (handler != null) {
                    return handler.IsAuthorized();
                }
                return false;
            }
        }

        /// <summary>
        /// Reads and writes the handler's user password.
        /// </summary>
        public string Caption
        {
            get { return ReadCaption(); }
            set { WriteCaption(value); }
        }

        /// <summary>
        /// Reads and writes the handler's owner password.
        /// </summary>
        public string Description
        {
            get { return ReadDescription(); }
            set { WriteDescription(value); }
        }

        public bool IsStrikeout
        {
            // Tests one bit of the permission flags, and the setter changes only that bit. For
            // example, with Flags equal to Strikeout plus Hidden, clearing IsStrikeout leaves only
            // Hidden, while setting an already set bit yields the same value, so the Flags setter
            // makes no handler call.
            get { return (Flags & PaintFlags.Strikeout) > 0; }
            set
            {
                if (value) {
                    Flags = Flags | PaintFlags.Strikeout;
                }
                else {
                    Flags = Flags & ~PaintFlags.Strikeout;
                }
            }
        }

        public bool IsShadowed
        {
            get { return (Flags & PaintFlags.Shadowed) > 0; }
            set
            {
                if (value) {
                    Flags = Flags | PaintFlags.Shadowed;
                }
                else {
                    Flags = Flags & ~PaintFlags.Shadowed;
                }
            }
        }

        public bool IsOutlined
        {
            get { return (Flags & PaintFlags.Outlined) > 0; }
            set
            {
                if (value) {
                    Flags = Flags | PaintFlags.Outlined;
                }
                else {
                    Flags = Flags & ~PaintFlags.Outlined;
                }
            }
        }

        public bool IsHidden
        {
            get { return (Flags & PaintFlags.Hidden) > 0; }
            set
            {
                if (value) {
                    Flags = Flags | PaintFlags.Hidden;
                }
                else {
                    Flags = Flags & ~PaintFlags.Hidden;
                }
            }
        }

        public bool IsFramed
        {
            get { return (Flags & PaintFlags.Framed) > 0; }
            set
            {
                if (value) {
                    Flags = Flags | PaintFlags.Framed;
                }
                else {
                    Flags = Flags & ~PaintFlags.Framed;
                }
            }
        }

        public bool IsRotated
        {
            get { return (Flags & PaintFlags.Rotated) > 0; }
            set
            {
                if (value) {
                    Flags = Flags | PaintFlags.Rotated;
                }
                else {
                    Flags = Flags & ~PaintFlags.Rotated;
                }
            }
        }

        public bool IsLocked
        {
            get { return (Flags & PaintFlags.Locked) > 0; }
            set
            {
                if (value) {
                    Flags = Flags | PaintFlags.Locked;
                }
                else {
                    Flags = Flags & ~PaintFlags.Locked;
                }
            }
        }

        public bool IsPinned
        {
            get { return (Flags & PaintFlags.Pinned) > 0; }
            set
            {
                if (value) {
                    Flags = Flags | PaintFlags.Pinned;
                }
                else {
                    Flags = Flags & ~PaintFlags.Pinned;
                }
            }
        }

        /// <summary>
        /// Maps to the handler's encryption mode.
        /// </summary>
        public EncryptionLevelKind Segment
        {
            get { return ReadSegment(); }
            set { WriteSegment(value); }
        }

        public string ReadCaption()
        {
            return handler.GetUserPassword();
        }

        public void WriteCaption(string value)
        {
            handler.SetUserPassword(value);
        }

        public string ReadDescription()
        {
            return handler.GetOwnerPassword();
        }

        public void WriteDescription(string value)
        {
            handler.SetOwnerPassword(value);
        }

        public PaintFlags Flags
        {
            get { return handler.GetPermissions(); }
            set
            {
                // Because an unchanged value is skipped, the bit switches above reach
                // SetPermissions only when a bit really changes.
                if (handler.GetPermissions() != value) {
                    handler.SetPermissions(value);
                }
            }
        }

        /// <summary>
        /// Swaps the underlying handler directly, without regard to the suspend state.
        /// </summary>
        internal EncryptionHandler Children
        {
            get { return handler; }
            set { handler = value; }
        }

        public EncryptionLevelKind ReadSegment()
        {
            return handler.GetEncryptionMode();
        }

        public void WriteSegment(EncryptionLevelKind value)
        {
            handler.SetEncryptionMode(value);
        }

        /// <summary>
        /// Passes the crypt filter kind straight through to the handler.
        /// </summary>
        public ElementAnchor Anchor
        {
            get { return handler.GetCryptFilterKind(); }
            set { handler.SetCryptFilterKind(value); }
        }

        public ElementStyle2(PdfContext context)
        {
            // Starts with a fresh handler, so all accessors work right after construction; the
            // context is only stored.
            captionText = string.Empty;
            descriptionText = string.Empty;
            handler = new EncryptionHandler();
            this.context = context;
        }
    }
}
#pragma warning restore 3021
