/*
 * Keeps every string that crosses the native bridge in one place: the Android entry point, command
 * names, callMethod values and the JSON keys of commands, answers and callbacks. A value changed
 * here changes what is sent or read, so it has to match the native side.
 */
namespace Ixdalor.Core.Base.Bridge
{
    /// <summary>
    /// Command names, callMethod values and parameter keys shared with the native side.
    /// </summary>
    public class Name
    {
        // native entry
        public const string AndroidBridgeClass = "com.ixdalor.sdk.bridge.UnityBridge";
        /// <summary>
        /// Command.Execute calls this static method on the class above with the command JSON as its
        /// one argument and reads the returned string as JSON.
        /// </summary>
        public const string AndroidBridgeMethod = "executeCommand";

        // commands
        public const string CmdSDKInitialize = "SDKInitialize";
        /// <summary>
        /// Each of these goes into the "command" field; the operation within a command travels
        /// separately as callMethod.
        /// </summary>
        public const string CmdWebView = "WebView";
        public const string CmdCookie = "Cookie";
        public const string CmdPreferences = "Preferences";
        public const string CmdAlertDialog = "AlertDialog";

        // callMethod values
        public const string LoadUrl = "LoadUrl";
        /// <summary>
        /// Passed through Command.Execute(string) or added as the callMethod parameter, as
        /// WebViewObj.DestroyView does with Destroy and AlertDialog.ShowAlert does with ShowAlert.
        /// </summary>
        public const string SetVisible = "SetVisible";
        public const string Reload = "Reload";
        public const string CanBack = "CanBack";
        public const string GoBack = "GoBack";
        public const string GoForward = "GoForward";
        public const string OnPause = "OnPause";
        public const string OnResume = "OnResume";
        public const string Destroy = "Destroy";
        public const string SetCookies = "SetCookies";
        public const string GetPreference = "GetPreference";
        public const string SavePreference = "SavePreference";
        public const string RemoveAllPreference = "RemoveAllPreference";
        public const string ShowAlert = "ShowAlert";

        // command json
        public const string command = "command";
        /// <summary>
        /// command and jsonparam are the two top-level keys of every command, and jsonparam holds
        /// the whole parameter dictionary.
        /// </summary>
        public const string jsonparam = "jsonparam";
        public const string callMethod = "callMethod";
        /// <summary>
        /// The GameObject name sent with a command; WebViewObj and AlertDialog send the name of
        /// their own object.
        /// </summary>
        public const string gameObjName = "gameObjName";
        /// <summary>
        /// Keys read from the native answer into CommandResult.
        /// </summary>
        public const string retCode = "retCode";
        public const string retValue = "retValue";
        public const string trueString = "true";

        // init
        public const string appId = "appId";
        public const string consumerSecret = "consumerSecret";
        public const string debug_log = "debug_log";
        public const string verbose_log = "verbose_log";
        public const string useAdvertisingID = "useAdvertisingID";
        public const string duid = "duid";
        public const string sdkDuid = "sdkDuid";
        public const string idfa = "idfa";
        public const string uiid = "uiid";
        public const string bundleId = "bundleId";
        public const string bundleVersion = "bundleVersion";
        public const string carrier = "carrier";
        public const string locale = "locale";
        public const string acceptLang = "acceptLang";
        public const string timeZone = "timeZone";
        public const string deviceModel = "deviceModel";
        public const string model = "model";
        public const string osVer = "osVer";
        public const string deviceFamily = "deviceFamily";

        // web view
        public const string url = "url";
        public const string visible = "visible";
        public const string startVisible = "startVisible";
        public const string showSpinner = "showSpinner";
        public const string isSyncUiThread = "isSyncUiThread";
        public const string isModalWindow = "isModalWindow";
        public const string margins = "margins";
        public const string left = "left";
        public const string top = "top";
        public const string right = "right";
        public const string bottom = "bottom";
        public const string size = "size";
        public const string width = "width";
        public const string height = "height";
        public const string gravity = "gravity";
        public const string layoutBackgroundColor = "layoutBackgroundColor";
        /// <summary>
        /// These three are read from the JSON that reaches WebViewObj.HandleOnReceivedError.
        /// </summary>
        public const string errorCode = "errorCode";
        public const string description = "description";
        public const string failingUrl = "failingUrl";

        // cookie
        public const string baseUrl = "baseUrl";
        public const string cookieDomain = "cookieDomain";
        public const string cookies = "cookies";

        // preferences
        public const string preferenceName = "preferenceName";
        public const string updateParams = "updateParams";
        public const string removeParams = "removeParams";

        // alert dialog
        public const string title = "title";
        /// <summary>
        /// AlertDialog.ShowAlert sends these along with title; okLabel falls back to "OK" there,
        /// while cancelLabel goes as set, null included.
        /// </summary>
        public const string message = "message";
        public const string okLabel = "okLabel";
        public const string cancelLabel = "cancelLabel";
    }
}
