/*
 * Keeps one lazily built instance of each form per thread and starts the program by running the
 * main configuration form.
 */
using System;
using System.Windows.Forms;

namespace MSCRM2011.My
{
    internal static class MyProject
    {
        /// <summary>
        /// Each thread starts with null here and builds its own MyForms on first use.
        /// </summary>
        [ThreadStatic]
        private static MyForms m_Forms;

        /// <summary>The default form instances of the calling thread, made again once closed.</summary>
        internal static MyForms Forms
        {
            get { return m_Forms ?? (m_Forms = new MyForms()); }
        }

        internal sealed class MyForms
        {
            private frmCRM2011 m_frmCRM2011;
            private frmSearchOptions m_frmSearchOptions;

            public frmCRM2011 frmCRM2011
            {
                get { return Create(ref m_frmCRM2011); }
            }

            public frmSearchOptions frmSearchOptions
            {
                get { return Create(ref m_frmSearchOptions); }
            }

            private static T Create<T>(ref T Instance) where T : Form, new()
            {
                // A disposed form can't be shown again, so a new one takes its place with fresh
                // fields.
                if (Instance == null || Instance.IsDisposed)
                {
                    Instance = new T();
                }
                return Instance;
            }
        }

        /// <summary>The chat client starts the plug-in program, which runs its configuration form.</summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            // Returns when this form closes, which ends the program.
            Application.Run(Forms.frmCRM2011);
        }
    }
}
