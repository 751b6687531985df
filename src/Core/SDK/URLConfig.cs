/*
 * Holds base URLs and domains for the selected server type as static properties, all null until
 * initialize runs. Platform initialization calls initialize with the configured type. AdDataLoader
 * then posts to PF_API_DOMAIN_SSL_URL_v203, and Platform builds its cookie URL and domain from the
 * SP_WEB_BASE values.
 */
using System;

namespace Ixdalor.Core.SDK
{
    class URLConfig
    {
        // baseUrl

        public static string SP_WEB_BASE_DOMAIN { get; private set; }
        
        /// <summary>
        /// Platform sets the SDK cookies for this URL.
        /// </summary>
        public static string SP_WEB_BASE_URL { get; private set; }

        public static string SP_WEB_BASE_SSL_URL { get; private set; }

        public static string PF_API_DOMAIN { get; private set; }

        // urlFormat
        public static string PF_API_DOMAIN_SSL_URL_v203 { get; private set; }

        public static string ANALYTICS_URL { get; private set; }

        /// <summary>
        /// Only region 1 is handled. Any other region leaves every property as it was, which is
        /// null on a first call.
        /// </summary>
        public static void initialize(ServerConfig.ServerType serverType, int region = 1)
        {
            switch (region)
            {
                case 1:
                    SetURLJP(serverType);
                    break;
            }
        }

        /// <summary>
        /// Each case sets all six properties. The production, sandbox, test_service, dev_service
        /// and dev_sandbox types are covered. test_sandbox and invalid reach the default and throw,
        /// and Platform's Init catches that.
        /// </summary>
        private static void SetURLJP(ServerConfig.ServerType type)
        {
            switch (type)
            {
                case ServerConfig.ServerType.production:
                    SP_WEB_BASE_DOMAIN = "sp.portal.example";
                    SP_WEB_BASE_URL = "http://sp.portal.example/";
                    SP_WEB_BASE_SSL_URL = "https://ssl.sp.portal.example/";
                    PF_API_DOMAIN = "sp.platform-api.example";
                    // The API URL is built from PF_API_DOMAIN, so within each case the domain must
                    // be assigned first.
                    PF_API_DOMAIN_SSL_URL_v203 = "https://ssl." + URLConfig.PF_API_DOMAIN + "/social/api/jsonrpc/v2.03";
                    ANALYTICS_URL = "https://event-api.analytics.portal.example";
                    break;
                case ServerConfig.ServerType.sandbox:
                    SP_WEB_BASE_DOMAIN = "sb-sp.portal.example";
                    SP_WEB_BASE_URL = "http://sb-sp.portal.example/";
                    SP_WEB_BASE_SSL_URL = "http://sb-sp.portal.example/";
                    PF_API_DOMAIN = "sb.sp.platform-api.example";
                    PF_API_DOMAIN_SSL_URL_v203 = "https://ssl." + URLConfig.PF_API_DOMAIN + "/social/api/jsonrpc/v2.03";
                    ANALYTICS_URL = "https://sb-event-api.analytics.portal.example";
                    break;
                case ServerConfig.ServerType.test_service:
                    SP_WEB_BASE_DOMAIN = "sp.test-pf.vendor.example";
                    SP_WEB_BASE_URL = "http://sp.test-pf.vendor.example/";
                    SP_WEB_BASE_SSL_URL = "http://ssl.sp.test-pf.vendor.example/";
                    PF_API_DOMAIN = "mstg.sp.platform-api.example";
                    PF_API_DOMAIN_SSL_URL_v203 = "http://" + URLConfig.PF_API_DOMAIN + "/social/api/jsonrpc/v2.03";
                    ANALYTICS_URL = "https://dev-sb-event-api-dev6316.test.portal.example";
                    break;
                case ServerConfig.ServerType.dev_service:
                    SP_WEB_BASE_DOMAIN = "dev-sp.test.portal.example";
                    SP_WEB_BASE_URL = "http://dev-sp.test.portal.example/";
                    SP_WEB_BASE_SSL_URL = "https://dev-sp.test.portal.example/";
                    PF_API_DOMAIN = "mstg.sp.platform-api.example";
                    PF_API_DOMAIN_SSL_URL_v203 = "http://" + URLConfig.PF_API_DOMAIN + "/social/api/jsonrpc/v2.03";
                    ANALYTICS_URL = "https://dev-event-api-dev6316.test.portal.example";
                    break;
                case ServerConfig.ServerType.dev_sandbox:
                    SP_WEB_BASE_DOMAIN = "dev-sb-sp.test.portal.example";
                    SP_WEB_BASE_URL = "http://dev-sb-sp.test.portal.example/";
                    SP_WEB_BASE_SSL_URL = "https://dev-sb-sp.test.portal.example/";
                    PF_API_DOMAIN = "http://sbdev.vendor.example/";
                    PF_API_DOMAIN = "sbdev.sp.platform-api.example";
                    PF_API_DOMAIN_SSL_URL_v203 = "http://" + URLConfig.PF_API_DOMAIN + "/social/api/jsonrpc/v2.03";
                    ANALYTICS_URL = "https://dev-sb-event-api-dev6316.test.portal.example";
                    break;
                default:
                    // The message starts with the enum name, for example "invalid is not
                    // implemented yet."
                    throw new Exception(type + " is not implemented yet.");
            }
        }
    }
}
