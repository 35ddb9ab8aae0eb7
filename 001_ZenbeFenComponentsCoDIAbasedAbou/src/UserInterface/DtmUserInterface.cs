using System;
using System.ComponentModel;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Common;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.ExtensionPoints;
using ZenbeFen.Frameworks.GenericUI.Configuration;
using ZenbeFen.Frameworks.GenericUI.DtmBridge;
using ZenbeFen.Frameworks.GenericUI.DtmBridge.CoDIA;
using ZenbeFen.Frameworks.GenericUI.Logic;
using ZenbeFen.Frameworks.GenericUI.Logic.Messages;
using ZenbeFen.Frameworks.GenericUI.Presentation.CoDIA;
using ZenbeFen.Frameworks.GenericUI.Presentation;
using ZenbeFen.Frameworks.GenericUI.Presentation.Messages;

namespace ZenbeFen.Components.CoDIAbased.AboutBoxDialog.UserInterface
{
    [ControlAttribute()]
    public class DtmUserInterface : CodiaDtmUserInterfaceBase
    {
        #region Member vars

        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.Container components = null;

        #endregion Member vars

        #region Member functions

        #region DtmUserInterface constructor

        /// <summary>Initializes a new instance of the <see cref="DtmUserInterface"/> class.</summary>
        public DtmUserInterface()
        {
            // This line is required by the Forms Designer.
            this.InitializeComponent();

            // Add the event handler OnDtmUserInterfaceInitialized to the UserInterfaceInitialized event of the IDtmUserInterface interface.
            this.UserInterfaceInitialized += new EventHandler(this.OnDtmUserInterfaceInitialized);
        }

        #endregion DtmUserInterface constructor

        #region DtmUserInterface Designer generated functions and methods

        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">If disposing equals true, managed resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // components may be null if construction did not finish; base.Dispose must still run
            // either way.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion DtmUserInterface Designer generated functions

        #region DtmUserInterface CoDIA specific functions and methods

        #region Create functions

        /// <summary>
        /// Creates the DTM bridge object
        /// </summary>
        /// <returns>The DTM bridge object</returns>
        protected override IDtmBridge CreateDtmBridge()
        {
            // Each call builds a new bridge around this control instance.
            return new CodiaDtmBridge(this);
        }

        /// <summary>Creates the instance of the <see cref="DtmUserInterfaceBuilder"/> class.</summary>
        /// <returns>The instance of the DtmUserInterfaceBuilder class</returns>
        public override IDtmUserInterfaceBuilder CreateDtmUserInterfaceBuilder()
        {
            // Returns the local builder, which serves the embedded custom layout and leaves other
            // layout names to the base builder.
            return new DtmUserInterfaceBuilder();
        }

        #endregion Create functions

        #region Designer generated code - DO NOT TOUCH

        /// <summary>Required method for designer support - do not modify the contents of this method with the code editor.</summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion  Designer generated code - DO NOT TOUCH

        #region Event handlers

        /// <summary>
        /// Runs once the base raises UserInterfaceInitialized, so the device settings are read at
        /// that point rather than in the constructor.
        /// </summary>
        private void OnDtmUserInterfaceInitialized(object sender, EventArgs e)
        {
            // Both values sent below come from this one settings object, so the identification
            // menu and root-menu access are read together.
            IDtmSettings dtmSettings = this.GetDtmBridge().GuiConfiguration.DtmSettings;
            // Refreshes the identification area with these settings; it is sent on every
            // UserInterfaceInitialized the handler receives.
            this.SendMessage(new GuiDtmIdentificationAreaUpdateContentMessage(dtmSettings.DtmIdentificationAreaMenu, dtmSettings.RootMenuAccess));
        }

        #endregion Event handlers

        #endregion DtmUserInterface CoDIA specific functions and methods

        #endregion Member functions
    }
}
