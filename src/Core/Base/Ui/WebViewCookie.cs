/*
 * Sends cookies for a base URL and cookie domain to the native side as one CmdCookie command,
 * executed with SetCookies.
 */
namespace Ixdalor.Core.Base.Ui
{
    using System.Collections.Generic;
    using Bridge;

    public class WebViewCookie
    {
        public WebViewCookie()
        {
        }

        public static void SetCookies(string baseUrl, string cookieDomain, Dictionary<string, string> param)
        {
            var cmd = new Ixdalor.Core.Base.Bridge.Command(Name.CmdCookie);
            cmd.AddParam(Name.baseUrl, baseUrl);
            cmd.AddParam(Name.cookieDomain, cookieDomain);
            // The whole dictionary goes as the cookies parameter.
            cmd.AddParam(Name.cookies, param);
            cmd.Execute(Name.SetCookies);
        }
    }
}
