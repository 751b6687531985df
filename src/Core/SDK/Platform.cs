/*
 * Holds the process-wide SDK state: app id, server type, device fields and web cookies, filled by
 * a lazy, locked initialization. Every read of Instance runs Init, which calls _Init; once a run
 * has succeeded, _Init returns at once. _Init loads and validates AppConfig, configures URLConfig,
 * the HTTP user agent and the Session consumer credentials, asks the native side for device data,
 * and finally sets cookies. A failure is logged and, outside production, shown in a dialog;
 * initialized stays false, so the next access retries.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Ixdalor.Core.Base.Bridge;
using Ixdalor.Core.Base.Common;
using Ixdalor.Core.Base.Ui;
using Ixdalor.Core.Base.Ui.Mock;
using Ixdalor.Core.Base.Util;
using Ixdalor.Core.Base.Net;

namespace Ixdalor.Core.SDK
{
    public class Platform
    {
        private Platform()
        {
        }

        private static readonly Platform instance = new Platform();

        /// <summary>
        /// This flag is set only at the very end of _Init, so any exception leaves it false and a
        /// later access retries the whole sequence.
        /// </summary>
        internal static bool initialized = false;
        public string AppId { get; private set; }
        public string DUID { get; private set; }
        public ServerConfig.ServerType CurrentServerType { get; private set; }
        internal string SDKType { get; private set; }
        internal string SdkDuid { get; private set; }
        internal string BundleId { get; private set; }
        internal string BundleVersion { get; private set; }
        internal string UserAgent { get; private set; }
        internal string DeviceType { get; private set; }
        internal string Carrier { get; private set; }
        internal string Locale { get; private set; }
        internal string AcceptLang { get; private set; }
        internal string TimeZone { get; private set; }
        internal string DeviceModel { get; private set; }
        internal string Model { get; private set; }
        internal string OSVer { get; private set; }
        internal string SDKCookieDomain { get; private set; }
        internal Dictionary<string, string> SDKCookies { get; private set; }
        public string IDFA { get; private set; }
        internal string UIID { get; private set; }
        internal string DeviceFamily { get; private set; }
        public static Platform Instance
        {
            get
            {
                // On failure the instance is still returned, holding whatever properties were set
                // before the exception.
                instance.Init();
                return instance;
            }
        }

        public bool IsProduction()
        {
            return CurrentServerType == ServerConfig.ServerType.production;
        }
        public static void Initialize()
        {
            // Reading Instance is what forces initialization; the log line is only a side effect.
            MLog.d("Initialize AppId=" + Instance.AppId);
        }

        private void Init()
        {
            try
            {
                _Init();
            }
            catch (Exception ex)
            {
                MLog.ex(ex);
                MLog.d("CurrentServerType " + CurrentServerType);
                // _Init sets CurrentServerType to invalid before validating, so a config error
                // counts as non-production and shows the dialog. Before that step the property
                // holds production, the enum's first value.
                if (IsProduction() == false)
                {
                    MockDialog.ShowDialog(ex.Message + "\nPlease check 'Edit Settings' menu.", 400, 100, Color.red);
                }
            }
        }

        private void _Init()
        {
            // The lock serializes concurrent first accesses. Once one caller has succeeded, later
            // callers see initialized and return.
            lock (this)
            {
                if (initialized)
                {
                    return;
                }

                MLog.i("============================== " + Const.SDKIxdalorName + " Initialize");
                MLog.setDebugLogEnabled(EnableDebugMode());
                Runtime.DumpEnv();

                CurrentServerType = ServerConfig.ServerType.invalid;
                AppConfig config = AppConfig.Load();
                // All three settings are required. A missing one throws before URLConfig, Session
                // or the cookies are touched.
                if (string.IsNullOrEmpty(config.appId))
                {
                    throw new Exception("AppId is not found");
                }
                if (string.IsNullOrEmpty(config.serverType))
                {
                    throw new Exception("ServerType is not found");
                }
                if (string.IsNullOrEmpty(config.verifier))
                {
                    throw new Exception("Verifier is not found");
                }

                // Unknown names throw here. A known name with no URL table, such as test_sandbox,
                // passes here but then makes URLConfig.initialize throw.
                CurrentServerType = ServerConfig.getEnvironmentFromString(config.serverType);
                AppId = config.appId;
                SDKType = Const.SDKName + (Runtime.IsIOS() ? "-ios" : "-android");
                DeviceType = Runtime.IsIOS() ? "iosNative" : "androidNative";
                MLog.ifo("ServerType:{0}, AppId:{1}, SDKType:{2}, SDKVersion:{3}, BUILD_HASH:{4}, BUILD_TIME:{5} ", new object[]
                {
                    CurrentServerType,
                    AppId,
                    SDKType,
                    "0.6.0.1",
                    "1fc20e3",
                    "20150210_1953"
                });

                // This must run before the cookie step, which reads SP_WEB_BASE_DOMAIN and
                // SP_WEB_BASE_URL.
                URLConfig.initialize(CurrentServerType);

                // On the Windows editor or PC player, UserAgent stays unset and HttpClient keeps
                // its own default.
                if (!Runtime.IsWindowsUnityEditorOrPCPlayer())
                {
                    UserAgent = SDKType + "/0.6.0.1";
                    HttpClient.DefaultUserAgent = UserAgent;
                    MLog.df("DefaultUserAgent :{0}", HttpClient.DefaultUserAgent);
                }

                string consumerKey = "sdk_app_id:" + config.appId;
                // The decrypted verifier goes both to Session and to the native init command; only
                // a masked value is logged.
                string consumerSecret = Decrypt.DecryptVerifier(AppConfig.Load().verifier);
                Session.Instance.SetConsumer(consumerKey, consumerSecret);
                MLog.vf("consumerKey :{0}", consumerKey);
                MLog.vf("consumerSecret :{0}", "****");

                // Each field below falls back to an empty string when the native reply lacks it.
                // In the editor the stub reply carries only duid, sdkDuid and acceptLang.
                Dictionary<string, object> nativeInitData = getNativeInitData(config.appId, consumerSecret, config.useAdvertisingID);
                DUID = DicUtil.GetStr(nativeInitData, Name.duid, string.Empty);
                SdkDuid = DicUtil.GetStr(nativeInitData, Name.sdkDuid, string.Empty);
                IDFA = DicUtil.GetStr(nativeInitData, Name.idfa, string.Empty);
                if (Runtime.IsIOS())
                {
                    // UIID is read only on iOS and stays unset elsewhere.
                    UIID = DicUtil.GetStr(nativeInitData, Name.uiid, string.Empty);
                }
                BundleId = DicUtil.GetStr(nativeInitData, Name.bundleId, string.Empty);
                BundleVersion = DicUtil.GetStr(nativeInitData, Name.bundleVersion, string.Empty).Trim();
                Carrier = DicUtil.GetStr(nativeInitData, Name.carrier, string.Empty);
                Locale = DicUtil.GetStr(nativeInitData, Name.locale, string.Empty);
                AcceptLang = DicUtil.GetStr(nativeInitData, Name.acceptLang, string.Empty);
                TimeZone = DicUtil.GetStr(nativeInitData, Name.timeZone, string.Empty);
                DeviceModel = DicUtil.GetStr(nativeInitData, Name.deviceModel, string.Empty);
                // On iOS the model comes from Unity's SystemInfo instead of the native reply.
                Model = Runtime.IsIOS() ? SystemInfo.deviceModel : DicUtil.GetStr(nativeInitData, Name.model, string.Empty);
                OSVer = DicUtil.GetStr(nativeInitData, Name.osVer, string.Empty).Trim();
                DeviceFamily = DicUtil.GetStr(nativeInitData, Name.deviceFamily, string.Empty);

                // SDKCookie
                SDKCookieDomain = "." + URLConfig.SP_WEB_BASE_DOMAIN;
                string adStr = "AD_";
                // The cookie names are assembled from prefix pieces, giving SP_AD_SDK_TYPE,
                // SP_AD_SDK_GAME_ID and SP_AD_SDK_VERSION, plus SP_SDK_DUID.
                SDKCookies = new Dictionary<string, string> {
                        {("SP_" + adStr + "SDK_TYPE"), SDKType},
                        {("SP_" + adStr + "SDK_GAME_ID"), config.appId},
                        {("SP_" + adStr + "SDK_VERSION"), "0.6.0.1"},
                        {"SP_SDK_DUID", SdkDuid},
                    };
                // iOS builds add three more cookies built from values read above.
                if (Runtime.IsIOS())
                {
                    SDKCookies.Add("SP_SDK_IOS_MODEL_NAME", Model);
                    SDKCookies.Add("SP_SDK_IOS_BUNDLE_VERSION", BundleVersion);
                    SDKCookies.Add("SP_SDK_IOS_TARGET_DEVICE_FAMILY", DeviceFamily);
                }
                WebViewCookie.SetCookies(URLConfig.SP_WEB_BASE_URL, SDKCookieDomain, SDKCookies);

                initialized = true;
            }
        }

        private Dictionary<string, object> getNativeInitData(string appId, string consumerSecret, int useAdvertisingID)
        {
            // Sends the app id, the secret, both log flags and the advertising-id setting to the
            // native side. A non-zero retCode throws, and Init catches and logs it.
            var command = new Command (Name.CmdSDKInitialize);
            command.AddParam (Name.appId, appId);
            command.AddParam (Name.consumerSecret, consumerSecret);
            command.AddParam(Name.debug_log, MLog.isDebugLogEnabled());
            command.AddParam (Name.verbose_log, MLog.isVerboseLogEnabled());
            command.AddParam (Name.useAdvertisingID, useAdvertisingID);
            // エディター用
            command.ExecuteInEditor += delegate(string json) {
                CommandResult result = new CommandResult ();
                var dic = new Dictionary<string, string> {
                    {Name.duid , Runtime.GetDUID()},
                    {Name.sdkDuid , Runtime.GetHashDeviceId()},
                    {Name.acceptLang , "ja-jp"},
                };
                result.retValue = JSONUtil.Serialize (dic);
                return result;
            };
            CommandResult rs = command.Execute ();
            if (rs.retCode != 0) {
                throw new Exception ("SDK is not initialized.");
            }
            Dictionary<string, object> dataDic = JSONUtil.Deserialize (rs.retValue);
            DicUtil.Dump (dataDic);

            return dataDic;
        }
        private static bool EnableDebugMode()
        {
            // Debug logging is on exactly when the Settings/ENABLE_DEBUG_LOG text asset exists;
            // its content is never read.
            TextAsset json_data = Resources.Load("Settings/ENABLE_DEBUG_LOG") as TextAsset;
            return json_data != null;
        }
    }
}
