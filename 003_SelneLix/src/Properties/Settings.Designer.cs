namespace SelneLix.Properties
{
	/// <summary>
	///   The user settings of the add-in with their defaults; SettingsManager mirrors them into the
	///   registry.
	/// </summary>
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
		
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
		
		public static Settings Default {
			get {
				return defaultInstance;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool showLaunchScreenOnOutlookStartup {
			get {
				return ((bool)(this["showLaunchScreenOnOutlookStartup"]));
			}
			set {
				this["showLaunchScreenOnOutlookStartup"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string networkFilePath {
			get {
				return ((string)(this["networkFilePath"]));
			}
			set {
				this["networkFilePath"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string eMailSubject {
			get {
				return ((string)(this["eMailSubject"]));
			}
			set {
				this["eMailSubject"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool saveMailDecryptedInSentFolder {
			get {
				return ((bool)(this["saveMailDecryptedInSentFolder"]));
			}
			set {
				this["saveMailDecryptedInSentFolder"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool userPasswordManagerEnabled {
			get {
				return ((bool)(this["userPasswordManagerEnabled"]));
			}
			set {
				this["userPasswordManagerEnabled"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool dontAskForPasswortForStoredRecipients {
			get {
				return ((bool)(this["dontAskForPasswortForStoredRecipients"]));
			}
			set {
				this["dontAskForPasswortForStoredRecipients"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool embedMSGFileToEncryptedMail {
			get {
				return ((bool)(this["embedMSGFileToEncryptedMail"]));
			}
			set {
				this["embedMSGFileToEncryptedMail"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool compatibilityMode {
			get {
				return ((bool)(this["compatibilityMode"]));
			}
			set {
				this["compatibilityMode"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool useOnlinePortal {
			get {
				return ((bool)(this["useOnlinePortal"]));
			}
			set {
				this["useOnlinePortal"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string disableOptionsGUI_Password {
			get {
				return ((string)(this["disableOptionsGUI_Password"]));
			}
			set {
				this["disableOptionsGUI_Password"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool disableOptionsGUI {
			get {
				return ((bool)(this["disableOptionsGUI"]));
			}
			set {
				this["disableOptionsGUI"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool remindToEncrypt_askOnceBeforeEncryptionDialog {
			get {
				return ((bool)(this["remindToEncrypt_askOnceBeforeEncryptionDialog"]));
			}
			set {
				this["remindToEncrypt_askOnceBeforeEncryptionDialog"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool remindToEncryptEmailsForAllRecipients {
			get {
				return ((bool)(this["remindToEncryptEmailsForAllRecipients"]));
			}
			set {
				this["remindToEncryptEmailsForAllRecipients"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		public int defaultMailFormat {
			get {
				return ((int)(this["defaultMailFormat"]));
			}
			set {
				this["defaultMailFormat"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool autoEncryptEmailsForStoredRecipients {
			get {
				return ((bool)(this["autoEncryptEmailsForStoredRecipients"]));
			}
			set {
				this["autoEncryptEmailsForStoredRecipients"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string userCertificate {
			get {
				return ((string)(this["userCertificate"]));
			}
			set {
				this["userCertificate"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool remindToEncryptEmailsForStoredRecipients {
			get {
				return ((bool)(this["remindToEncryptEmailsForStoredRecipients"]));
			}
			set {
				this["remindToEncryptEmailsForStoredRecipients"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool confirmIfEncryptedMailChanged {
			get {
				return ((bool)(this["confirmIfEncryptedMailChanged"]));
			}
			set {
				this["confirmIfEncryptedMailChanged"] = value;
			}
		}
	}
}
