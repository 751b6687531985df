/*
 * Provides SDK display strings, loaded once from an XML resource chosen by the device language and
 * then cached for the process. If loading fails, an empty instance with null fields is cached
 * instead.
 */
using Ixdalor.Core.Base.Common;
using Ixdalor.Core.Base.Util;
using UnityEngine;
using System.Xml.Serialization;

namespace Ixdalor.Core.SDK {
	public class SDKStringResources
    {
        private static SDKStringResources instance = null;
        public string dashboardDefaultErrorTitle;
        public string dashboardDefaultErrorMessage;
        public string ngcommandTimeoutAlertTitle;
        public string ngcommandTimeoutAlertMessage;
        public string ngcommandTimeoutAlertOkLabel;
        public string adGetErrorTitle;

        // Resource name must contain neither File-extensions nor last "_" .
        private static string DEFAULT_RESOURCE_NAME = "Settings/" + Const.SDKIxdalorName + "_strings";

        public static SDKStringResources GetInstance() {
            // There is no locking here. The first call also reads Platform.Instance, which
            // triggers SDK initialization.
            if (instance == null) {
                string resourceName = GetStringResourceName();
                instance = SerializeXmlUtil.LoadFromAssets(resourceName, typeof(SDKStringResources)) as SDKStringResources;
                if (instance == null) {
                    instance = new SDKStringResources();
                }
            }
            return instance;
        }

        private static string GetStringResourceName() {
            var acceptLang = Platform.Instance.AcceptLang;
            var lang = string.Empty;
            // The language is the part before the first hyphen, so "ja-jp" gives "ja" and the
            // resource name plus "_ja" is tried. English goes straight to the default. Any other
            // language, including none, tries a suffixed name and falls back to the default when
            // that resource is missing.
            if (!string.IsNullOrEmpty(acceptLang) && acceptLang.Contains("-")) {
                lang = acceptLang.Split ('-') [0];
            }
            if (string.Compare(lang, "en") != 0) {// except en, have to check
                string checkResourceName = DEFAULT_RESOURCE_NAME + "_" + lang;
                if (Resources.Load(checkResourceName) != null) {
                    return checkResourceName;
                } else {
                    MLog.i("Could not find " + checkResourceName + ". use dafault resource file " + DEFAULT_RESOURCE_NAME);
                }
            }
            return DEFAULT_RESOURCE_NAME;
        }
    }
}
