/*
 * Reads and writes the add-in's user settings as named values under a per-user registry key, and
 * uses the application's Properties.Settings as a source of defaults and, for most properties, as
 * a mirror. Each getter first checks whether its value is present in the registry and, if so,
 * reads it through the generic reader. If the value is absent, most getters pass the Settings
 * default (or a literal) through their own setter, which writes it to the registry, so later reads
 * come from the registry. Setters write the registry first and then any Settings counterpart. Save
 * and Upgrade act only on the Settings copy.
 */
using System;
using Microsoft.Win32;

namespace SelneLix
{
    internal class SettingsManager
    {
        /// <summary>
        /// Opened once, when the class is first used. Each CreateSubKey call opens the subkey, or
        /// creates it if it is absent, and returns a writable handle, which the setters need. Every
        /// member reads and writes through this one handle, so a failure here surfaces as a
        /// type-initialization exception on the first access to any member.
        /// </summary>
        private static RegistryKey rkRenviVel =
            Registry.CurrentUser.CreateSubKey("Software")
                .CreateSubKey("Belnozo GmbH")
                .CreateSubKey("RenviVel");


        /// <summary>
        /// This setting has no Properties.Settings counterpart. On the first read without a
        /// registry value, the literal false is stored through the setter, and the setter writes
        /// only to the registry.
        /// </summary>
        internal static bool keepSubjectUnencrypted
        {
            get
            {
                if (UserRegistrySettingsKeyExists("keepSubjectUnencrypted"))
                {
                    return GetValueFromUserRegistry<bool>("keepSubjectUnencrypted");
                }
                else
                {
                    keepSubjectUnencrypted = false;

                    return keepSubjectUnencrypted;
                }
            }
            set => SetValueInUserRegistry("keepSubjectUnencrypted", value);
        }


        internal static bool UserRegistrySettingsKeyExists(string key)
        {
            // GetValue returns null when the named value is missing, so presence alone decides the
            // result. A stored "False" still counts as existing.
            if (rkRenviVel.GetValue(key) == null) return false;

            return true;
        }

        /// <summary>
        /// Throws when the value is missing instead of returning a default, so every getter checks
        /// UserRegistrySettingsKeyExists before calling this.
        /// </summary>
        internal static T GetValueFromUserRegistry<T>(string key)
        {
            // The check comes first because GetValue returns null for a missing name, and that
            // null would otherwise reach the parse or cast below.
            if (rkRenviVel.GetValue(key) == null)
            {
                throw new NullReferenceException("Key does not exist.");
            }

            // SetValue stores a bool under the string kind as its ToString text, so reading one
            // means casting to string and parsing. For example, setting true stores "True", which
            // bool.Parse turns back into true. A value written as a DWORD would fail the string
            // cast.
            if (typeof(T) == typeof(bool))
            {
                return (T) (object) bool.Parse((string) rkRenviVel.GetValue(key));
            }

            // An int is stored as a DWORD and comes back boxed as an int. Going through ToString
            // and int.Parse also accepts a numeric string, so both the DWORD 2 and the string "2"
            // yield 2.
            if (typeof(T) == typeof(int))
            {
                return (T) (object) int.Parse(rkRenviVel.GetValue(key).ToString());
            }

            // Any other T is cast directly; the shown callers use this only for string. A stored
            // kind that does not match T raises InvalidCastException.
            return (T) rkRenviVel.GetValue(key);
        }

        /// <summary>
        /// RegistryKey infers the value kind from the runtime type of valueToStore: int becomes a
        /// DWORD, and string and bool become strings. GetValueFromUserRegistry depends on this when
        /// it parses bools and ints. A null valueToStore makes SetValue throw
        /// ArgumentNullException.
        /// </summary>
        internal static void SetValueInUserRegistry(string key, object valueToStore)
        {
            rkRenviVel.SetValue(key, valueToStore);
        }

        /// <summary>
        /// Shows the pattern most properties below follow. The registry value wins when present. On
        /// the first read without one, the Settings default is assigned through the setter, which
        /// seeds both stores, and is then returned. Reading can therefore write to the registry.
        /// </summary>
        internal static bool showLaunchScreenOnOutlookStartup
        {
            get
            {
                if (UserRegistrySettingsKeyExists("showLaunchScreenOnOutlookStartup"))
                {
                    return GetValueFromUserRegistry<bool>("showLaunchScreenOnOutlookStartup");
                }
                else
                {
                    // Assigning the property runs its setter, which stores the default in the
                    // registry and writes the same value back to Settings.Default. The return
                    // statement then reads Settings again, which now holds that value.
                    showLaunchScreenOnOutlookStartup = global::SelneLix.Properties.Settings.Default
                        .showLaunchScreenOnOutlookStartup;
                    return global::SelneLix.Properties.Settings.Default.showLaunchScreenOnOutlookStartup;
                }
            }
            set
            {
                // The registry is written before Settings, so if SetValue throws, the Settings
                // copy is left unchanged.
                SetValueInUserRegistry("showLaunchScreenOnOutlookStartup", value);
                global::SelneLix.Properties.Settings.Default.showLaunchScreenOnOutlookStartup = value;
            }
        }


        /// <summary>
        /// This is a string setting. If the Settings default were null, the fallback path would
        /// pass it to SetValue through the setter, and SetValue would throw.
        /// </summary>
        public static string networkFilePath
        {
            get
            {
                if (UserRegistrySettingsKeyExists("networkFilePath"))
                {
                    return GetValueFromUserRegistry<string>("networkFilePath");
                }
                else
                {
                    networkFilePath = global::SelneLix.Properties.Settings.Default.networkFilePath;
                    return global::SelneLix.Properties.Settings.Default.networkFilePath;
                }
            }
            set
            {
                SetValueInUserRegistry("networkFilePath", value);
                global::SelneLix.Properties.Settings.Default.networkFilePath = value;
            }
        }


        public static string eMailSubject
        {
            get
            {
                if (UserRegistrySettingsKeyExists("eMailSubject"))
                {
                    return GetValueFromUserRegistry<string>("eMailSubject");
                }
                else
                {
                    eMailSubject = global::SelneLix.Properties.Settings.Default.eMailSubject;
                    return global::SelneLix.Properties.Settings.Default.eMailSubject;
                }
            }
            set
            {
                SetValueInUserRegistry("eMailSubject", value);
                global::SelneLix.Properties.Settings.Default.eMailSubject = value;
            }
        }

        public static bool saveMailDecryptedInSentFolder
        {
            get
            {
                if (UserRegistrySettingsKeyExists("saveMailDecryptedInSentFolder"))
                {
                    return GetValueFromUserRegistry<bool>("saveMailDecryptedInSentFolder");
                }
                else
                {
                    saveMailDecryptedInSentFolder = global::SelneLix.Properties.Settings.Default
                        .saveMailDecryptedInSentFolder;
                    return global::SelneLix.Properties.Settings.Default.saveMailDecryptedInSentFolder;
                }
            }
            set
            {
                SetValueInUserRegistry("saveMailDecryptedInSentFolder", value);
                global::SelneLix.Properties.Settings.Default.saveMailDecryptedInSentFolder = value;
            }
        }

        /// <summary>
        /// Like keepSubjectUnencrypted, this setting has no Settings mirror. The default false is
        /// seeded into the registry only, and the setter writes only there.
        /// </summary>
        public static bool onlyAndDirectlyEncryptPDFAttachments
        {
            get
            {
                if (UserRegistrySettingsKeyExists("onlyAndDirectlyEncryptPDFAttachments"))
                {
                    return GetValueFromUserRegistry<bool>("onlyAndDirectlyEncryptPDFAttachments");
                }
                else
                {
                    onlyAndDirectlyEncryptPDFAttachments = false;

                    return onlyAndDirectlyEncryptPDFAttachments;
                }
            }
            set => SetValueInUserRegistry("onlyAndDirectlyEncryptPDFAttachments", value);
        }

        public static bool userPasswordManagerEnabled
        {
            get
            {
                if (UserRegistrySettingsKeyExists("userPasswordManagerEnabled"))
                {
                    return GetValueFromUserRegistry<bool>("userPasswordManagerEnabled");
                }
                else
                {
                    userPasswordManagerEnabled =
                        global::SelneLix.Properties.Settings.Default.userPasswordManagerEnabled;
                    return global::SelneLix.Properties.Settings.Default.userPasswordManagerEnabled;
                }
            }
            set
            {
                SetValueInUserRegistry("userPasswordManagerEnabled", value);
                global::SelneLix.Properties.Settings.Default.userPasswordManagerEnabled = value;
            }
        }


        public static bool dontAskForPasswortForStoredRecipients
        {
            get
            {
                if (UserRegistrySettingsKeyExists("dontAskForPasswortForStoredRecipients"))
                {
                    return GetValueFromUserRegistry<bool>("dontAskForPasswortForStoredRecipients");
                }
                else
                {
                    dontAskForPasswortForStoredRecipients = global::SelneLix.Properties.Settings.Default
                        .dontAskForPasswortForStoredRecipients;
                    return global::SelneLix.Properties.Settings.Default.dontAskForPasswortForStoredRecipients;
                }
            }
            set
            {
                SetValueInUserRegistry("dontAskForPasswortForStoredRecipients", value);
                global::SelneLix.Properties.Settings.Default.dontAskForPasswortForStoredRecipients = value;
            }
        }

        public static bool embedMSGFileToEncryptedMail
        {
            get
            {
                if (UserRegistrySettingsKeyExists("embedMSGFileToEncryptedMail"))
                {
                    return GetValueFromUserRegistry<bool>("embedMSGFileToEncryptedMail");
                }
                else
                {
                    embedMSGFileToEncryptedMail = global::SelneLix.Properties.Settings.Default
                        .embedMSGFileToEncryptedMail;
                    return global::SelneLix.Properties.Settings.Default.embedMSGFileToEncryptedMail;
                }
            }
            set
            {
                SetValueInUserRegistry("embedMSGFileToEncryptedMail", value);
                global::SelneLix.Properties.Settings.Default.embedMSGFileToEncryptedMail = value;
            }
        }

        public static bool compatibilityMode
        {
            get
            {
                if (UserRegistrySettingsKeyExists("compatibilityMode"))
                {
                    return GetValueFromUserRegistry<bool>("compatibilityMode");
                }
                else
                {
                    compatibilityMode = global::SelneLix.Properties.Settings.Default.compatibilityMode;
                    return global::SelneLix.Properties.Settings.Default.compatibilityMode;
                }
            }
            set
            {
                SetValueInUserRegistry("compatibilityMode", value);
                global::SelneLix.Properties.Settings.Default.compatibilityMode = value;
            }
        }

        public static bool useOnlinePortal
        {
            get
            {
                if (UserRegistrySettingsKeyExists("useOnlinePortal"))
                {
                    return GetValueFromUserRegistry<bool>("useOnlinePortal");
                }
                else
                {
                    useOnlinePortal = global::SelneLix.Properties.Settings.Default.useOnlinePortal;
                    return global::SelneLix.Properties.Settings.Default.useOnlinePortal;
                }
            }
            set
            {
                SetValueInUserRegistry("useOnlinePortal", value);
                global::SelneLix.Properties.Settings.Default.useOnlinePortal = value;
            }
        }


        public static string disableOptionsGUI_Password
        {
            get
            {
                if (UserRegistrySettingsKeyExists("disableOptionsGUI_Password"))
                {
                    return GetValueFromUserRegistry<string>("disableOptionsGUI_Password");
                }
                else
                {
                    disableOptionsGUI_Password = global::SelneLix.Properties.Settings.Default
                        .disableOptionsGUI_Password;
                    return global::SelneLix.Properties.Settings.Default.disableOptionsGUI_Password;
                }
            }
            set
            {
                SetValueInUserRegistry("disableOptionsGUI_Password", value);
                global::SelneLix.Properties.Settings.Default.disableOptionsGUI_Password = value;
            }
        }


        public static bool disableOptionsGUI
        {
            get
            {
                if (UserRegistrySettingsKeyExists("disableOptionsGUI"))
                {
                    return GetValueFromUserRegistry<bool>("disableOptionsGUI");
                }
                else
                {
                    disableOptionsGUI = global::SelneLix.Properties.Settings.Default.disableOptionsGUI;
                    return global::SelneLix.Properties.Settings.Default.disableOptionsGUI;
                }
            }
            set
            {
                SetValueInUserRegistry("disableOptionsGUI", value);
                global::SelneLix.Properties.Settings.Default.disableOptionsGUI = value;
            }
        }

        public static bool remindToEncrypt_askOnceBeforeEncryptionDialog
        {
            get
            {
                if (UserRegistrySettingsKeyExists("remindToEncrypt_askOnceBeforeEncryptionDialog"))
                {
                    return GetValueFromUserRegistry<bool>("remindToEncrypt_askOnceBeforeEncryptionDialog");
                }
                else
                {
                    remindToEncrypt_askOnceBeforeEncryptionDialog = global::SelneLix.Properties.Settings.Default
                        .remindToEncrypt_askOnceBeforeEncryptionDialog;
                    return global::SelneLix.Properties.Settings.Default
                        .remindToEncrypt_askOnceBeforeEncryptionDialog;
                }
            }
            set
            {
                SetValueInUserRegistry("remindToEncrypt_askOnceBeforeEncryptionDialog", value);
                global::SelneLix.Properties.Settings.Default.remindToEncrypt_askOnceBeforeEncryptionDialog =
                    value;
            }
        }


        public static bool remindToEncryptEmailsForAllRecipients
        {
            get
            {
                if (UserRegistrySettingsKeyExists("remindToEncryptEmailsForAllRecipients"))
                {
                    return GetValueFromUserRegistry<bool>("remindToEncryptEmailsForAllRecipients");
                }
                else
                {
                    remindToEncryptEmailsForAllRecipients = global::SelneLix.Properties.Settings.Default
                        .remindToEncryptEmailsForAllRecipients;
                    return global::SelneLix.Properties.Settings.Default.remindToEncryptEmailsForAllRecipients;
                }
            }
            set
            {
                SetValueInUserRegistry("remindToEncryptEmailsForAllRecipients", value);
                global::SelneLix.Properties.Settings.Default.remindToEncryptEmailsForAllRecipients = value;
            }
        }

        /// <summary>
        /// The only int setting in the class. The setter stores a DWORD, and the getter reads it
        /// back through the int branch; for example, the value 1 is written as DWORD 1 and read as
        /// 1.
        /// </summary>
        public static int defaultMailFormat
        {
            get
            {
                if (UserRegistrySettingsKeyExists("defaultMailFormat"))
                {
                    return GetValueFromUserRegistry<int>("defaultMailFormat");
                }
                else
                {
                    defaultMailFormat = global::SelneLix.Properties.Settings.Default.defaultMailFormat;
                    return global::SelneLix.Properties.Settings.Default.defaultMailFormat;
                }
            }
            set
            {
                SetValueInUserRegistry("defaultMailFormat", value);
                global::SelneLix.Properties.Settings.Default.defaultMailFormat = value;
            }
        }


        public static bool autoEncryptEmailsForStoredRecipients
        {
            get
            {
                if (UserRegistrySettingsKeyExists("autoEncryptEmailsForStoredRecipients"))
                {
                    return GetValueFromUserRegistry<bool>("autoEncryptEmailsForStoredRecipients");
                }
                else
                {
                    autoEncryptEmailsForStoredRecipients = global::SelneLix.Properties.Settings.Default
                        .autoEncryptEmailsForStoredRecipients;
                    return global::SelneLix.Properties.Settings.Default.autoEncryptEmailsForStoredRecipients;
                }
            }
            set
            {
                SetValueInUserRegistry("autoEncryptEmailsForStoredRecipients", value);
                global::SelneLix.Properties.Settings.Default.autoEncryptEmailsForStoredRecipients = value;
            }
        }


        public static string userCertificate
        {
            get
            {
                if (UserRegistrySettingsKeyExists("userCertificate"))
                {
                    return GetValueFromUserRegistry<string>("userCertificate");
                }
                else
                {
                    userCertificate = global::SelneLix.Properties.Settings.Default.userCertificate;
                    return global::SelneLix.Properties.Settings.Default.userCertificate;
                }
            }
            set
            {
                SetValueInUserRegistry("userCertificate", value);
                global::SelneLix.Properties.Settings.Default.userCertificate = value;
            }
        }

        /// <summary>
        /// Unlike the properties above, the fallback returns the Settings default without writing
        /// it. The registry value stays absent until the setter runs, and each read until then goes
        /// back to Settings.Default.
        /// </summary>
        public static bool remindToEncryptEmailsForStoredRecipients
        {
            get
            {
                if (UserRegistrySettingsKeyExists("remindToEncryptEmailsForStoredRecipients"))
                {
                    return GetValueFromUserRegistry<bool>("remindToEncryptEmailsForStoredRecipients");
                }
                else
                    return global::SelneLix.Properties.Settings.Default
                        .remindToEncryptEmailsForStoredRecipients;
            }
            set
            {
                SetValueInUserRegistry("remindToEncryptEmailsForStoredRecipients", value);
                global::SelneLix.Properties.Settings.Default.remindToEncryptEmailsForStoredRecipients = value;
            }
        }


        /// <summary>
        /// ApplicationSettingsBase.Upgrade migrates only the Settings store. Registry values are
        /// untouched and still take precedence in every getter that finds them.
        /// </summary>
        internal static void Upgrade()
        {
            global::SelneLix.Properties.Settings.Default.Upgrade();
        }

        public static bool confirmIfEncryptedMailChanged
        {
            get
            {
                if (UserRegistrySettingsKeyExists("confirmIfEncryptedMailChanged"))
                {
                    return GetValueFromUserRegistry<bool>("confirmIfEncryptedMailChanged");
                }
                else
                {
                    confirmIfEncryptedMailChanged = global::SelneLix.Properties.Settings.Default
                        .confirmIfEncryptedMailChanged;
                    return global::SelneLix.Properties.Settings.Default.confirmIfEncryptedMailChanged;
                }
            }
            set
            {
                SetValueInUserRegistry("confirmIfEncryptedMailChanged", value);
                global::SelneLix.Properties.Settings.Default.confirmIfEncryptedMailChanged = value;
            }
        }

        /// <summary>
        /// An absent value yields false without seeding the registry, and there is no Settings
        /// mirror, so only an explicit set creates the value.
        /// </summary>
        public static bool enableOnlineFeatures
        {
            get
            {
                if (UserRegistrySettingsKeyExists("enableOnlineFeatures"))
                {
                    return GetValueFromUserRegistry<bool>("enableOnlineFeatures");
                }

                return false;
            }
            set => SetValueInUserRegistry("enableOnlineFeatures", value);
        }

        /// <summary>
        /// Follows the same pattern as enableOnlineFeatures: it returns an empty string when the
        /// value is absent and writes nothing.
        /// </summary>
        public static string licenseNumber
        {
            get
            {
                if (UserRegistrySettingsKeyExists("licenseNumber"))
                {
                    return GetValueFromUserRegistry<string>("licenseNumber");
                }

                return "";
            }
            set => SetValueInUserRegistry("licenseNumber", value);
        }

        /// <summary>
        /// Persists only the Settings copy. Each setter has already written its registry value, so
        /// skipping Save loses only the mirrored Settings values.
        /// </summary>
        internal static void Save()
        {
            global::SelneLix.Properties.Settings.Default.Save();
        }
    }
}
