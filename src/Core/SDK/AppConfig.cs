/*
 * Holds app settings as a lazily loaded singleton read from a Resources XML asset and written back
 * with SerializeXmlUtil.SaveToAssets. Backup is one fixed object, and Instance keeps its object
 * until ReLoad; assigning to either copies fields rather than replacing the object, so references
 * returned by Load see later Save changes. Save copies the current values into Backup, writes the
 * new ones, and copies Backup back if an exception reaches it.
 */
using Ixdalor.Core.Base.Common;
using Ixdalor.Core.Base.Util;
using System;
namespace Ixdalor.Core.SDK
{
    public class AppConfig
    {
        /// <summary>
        /// A Resources name without extension. SaveToAssets adds ".xml" under
        /// Assets/Ixdalor/Resources.
        /// </summary>
        private static string CONFIG_NAME = "Settings/bridafen_app_config";
        /// <summary>
        /// XmlSerializer fills these public fields from the asset; the initial values remain when
        /// the asset is missing or lacks an element.
        /// </summary>
        public string appId = string.Empty;
        public string serverType = "production";
        public string verifier = string.Empty;
        public int useIDFA = 1;
        public int useAdvertisingID = 1;
        
        private static readonly object syncLock = new object();
        private static AppConfig backup = new AppConfig();
        /// <summary>
        /// The setter ignores null and otherwise copies field by field into the single backup
        /// object.
        /// </summary>
        private static AppConfig Backup {
            get {
                return backup;
            }
            set {
                if (value == null) {
                    return;
                }
                backup.appId = value.appId;
                backup.serverType = value.serverType;
                backup.verifier = value.verifier;
                backup.useIDFA = value.useIDFA;
                backup.useAdvertisingID = value.useAdvertisingID;
            }
        }
        
        private static AppConfig instance;
        private static AppConfig Instance {
            get
            {
                // The lock makes the first load happen once even when several threads read
                // Instance together.
                lock (syncLock) {
                    if (instance == null)
                    {
                        instance = SerializeXmlUtil.LoadFromAssets(CONFIG_NAME, typeof(AppConfig)) as AppConfig;
                        // A missing or unreadable asset falls back to the default values.
                        if (instance == null) {
                            instance = new AppConfig();
                        }
                    }
                    return instance;
                }
            }
            set {
                if (value == null) {
                    return;
                }
                // Writes through the field, not the getter, so the instance must already be
                // loaded; Save ensures this by reading Instance first.
                instance.appId = value.appId;
                instance.serverType = value.serverType;
                instance.verifier = value.verifier;
                instance.useIDFA = value.useIDFA;
                instance.useAdvertisingID = value.useAdvertisingID;
            }
        }
        
        public static void Save(string appId, string serverType, string verifier, 
            int useIDFA, int useAdvertisingID) {
            lock (syncLock) {
                try {
                    // Snapshot by value: Backup receives copies of the fields, so the writes to
                    // Instance below do not alter it.
                    Backup = Instance;
                    Instance.appId = appId;
                    Instance.serverType = serverType;
                    Instance.verifier = verifier;
                    Instance.useIDFA = useIDFA;
                    Instance.useAdvertisingID = useAdvertisingID;
                    // The platform-check exception from SaveToAssets reaches the catch below;
                    // write errors are logged inside SaveToAssets instead and leave the new values
                    // in memory.
                    SerializeXmlUtil.SaveToAssets(CONFIG_NAME, instance);
                } catch (Exception e){
                    MLog.ex(e);
                    MLog.e("Unable to save app config to " + CONFIG_NAME);
                    Instance = Backup;
                }
            }
        }
        
        public static AppConfig Load() {
            return Instance;
        }
        
        public static AppConfig ReLoad() {
            // Cleared outside the lock; the next Instance read loads the asset into a new object,
            // so objects returned earlier no longer follow later changes.
            instance = null;
            return Instance;
        }
    }
    

}
