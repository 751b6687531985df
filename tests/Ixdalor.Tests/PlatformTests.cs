/*
 * Checks platform start-up from the saved app config. It covers the app id, server type,
 * credentials and API URL that start-up sets, the DUID and cookies in the editor, and the same on
 * Android with a scripted native answer. It also checks that a missing value, a bad verifier or an
 * unknown server type leaves the platform uninitialised. Other tests round-trip AppConfig through
 * the Resources folder, map server type names to URLs and load string resources with a language
 * variant. Tests that change shared state put it back in finally blocks, so later tests start in
 * the editor with app 2481 on test_service.
 */
using Ixdalor.Core.Base.Bridge;
using Ixdalor.Core.Base.Common;
using Ixdalor.Core.SDK;
using UnityEngine;
using Xunit;

namespace Ixdalor.Tests
{
    public class PlatformTests
    {
        private const string Verifier = Engine.Verifier;

        [Fact]
        public void StartsFromTheAppConfig()
        {
            Engine.Editor();
            Engine.Restart();

            Assert.True(Platform.initialized);
            // Expects the config that the other tests restore, app 2481 on test_service; the
            // consumer key is built from that app id.
            Assert.Equal("2481", Platform.Instance.AppId);
            Assert.Equal(ServerConfig.ServerType.test_service, Platform.Instance.CurrentServerType);
            Assert.Equal("sdk_app_id:2481", Session.Instance.Credentials.ConsumerKey);
            Assert.Equal("example-consumer-secret", Session.Instance.Credentials.ConsumerSecret);
            Assert.Equal("http://mstg.sp.platform-api.example/social/api/jsonrpc/v2.03", URLConfig.PF_API_DOMAIN_SSL_URL_v203);
            // the editor's DUID is generated once and kept in PlayerPrefs
            Assert.NotEmpty(Platform.Instance.DUID);
            Assert.Equal(PlayerPrefs.GetString("EDITOR_DUID_KEY_NAME"), Platform.Instance.DUID);
            // The cookie holds the value stored under a second PlayerPrefs key, not the DUID read
            // just above.
            Assert.Equal(PlayerPrefs.GetString("EDITOR_DEVICE_ID"), Platform.Instance.SDKCookies["SP_SDK_DUID"]);
            Assert.Equal("ixdalor-sdk-android", Platform.Instance.SDKCookies["SP_AD_SDK_TYPE"]);
        }

        [Fact]
        public void OnADeviceTheNativeInitCommandGivesTheDeviceFieldsAndTheCookiesAreSent()
        {
            AndroidJavaClass.Calls.Clear();
            // Only the SDK init command is answered, with JSON whose retValue is itself a JSON
            // string holding duid and carrier; every other native call gets null.
            AndroidJavaClass.Answer = (method, args) => ((string)args[0]).Contains(Name.CmdSDKInitialize)
                ? "{\"retCode\":0,\"retValue\":\"{\\\"duid\\\":\\\"device-7\\\",\\\"carrier\\\":\\\"Tel\\\"}\"}" : null;
            Application.platform = RuntimePlatform.Android;
            try
            {
                Engine.Restart();
                Assert.Equal("device-7", Platform.Instance.DUID);
                Assert.Equal("Tel", AnalyticsEvent.GetDefaultAnalyticsFields()["carrier"]);
                var cookies = AndroidJavaClass.Calls.Select(c => (string)c.Item3[0]).Single(json => json.Contains(Name.SetCookies));
                // On a device the DUID cookie goes out empty, even though the DUID itself is set
                // from the native answer.
                Assert.Contains("\"SP_SDK_DUID\":\"\"", cookies);
                Assert.Contains("\"cookieDomain\":\".sp.test-pf.vendor.example\"", cookies);
            }
            finally
            {
                // Clears the scripted answer and restarts in the editor, so later tests see the
                // editor platform again.
                AndroidJavaClass.Answer = null;
                Engine.Editor();
                Engine.Restart();
            }
        }

        [Fact]
        public void AMissingValueOrABadVerifierLeavesItUninitialised()
        {
            Engine.Editor();
            try
            {
                // Five configs: each of the three values empty in turn, a verifier that fails the
                // check, and a server type with no match.
                foreach (var config in new[] { new[] { "", "test_service", Verifier }, new[] { "2481", "", Verifier },
                    new[] { "2481", "test_service", "" }, new[] { "2481", "test_service", "bm90IGEgdmVyaWZpZXI=" },
                    new[] { "2481", "no_such_server", Verifier } })
                {
                    Engine.SaveConfig(config[0], config[1], config[2]);
                    Engine.Restart();
                    Assert.False(Platform.initialized);
                }
                // outside production the reason is shown in a mock dialog
                Engine.Frames(1);
                // Only the last failure is checked here: the drawn text starts with the server
                // type that could not be matched.
                Assert.Contains(Host.Texts, t => t.StartsWith("no_such_server"));
            }
            finally
            {
                // Restores the usual config and start-up whether or not an assertion failed.
                Engine.SaveConfig("2481", "test_service", Verifier);
                Engine.Restart();
            }
        }

        [Fact]
        public void AppConfigIsSavedToTheResourcesFolderAndReadBack()
        {
            try
            {
                AppConfig.Save("77", "sandbox", "v", 0, 1);
                Assert.Contains("<appId>77</appId>", File.ReadAllText("Assets/Ixdalor/Resources/Settings/bridafen_app_config.xml"));
                var config = AppConfig.ReLoad();
                Assert.Equal(new object[] { "77", "sandbox", "v", 0, 1 },
                    new object[] { config.appId, config.serverType, config.verifier, config.useIDFA, config.useAdvertisingID });
                // Load hands back the instance that ReLoad cached rather than reading the file
                // again.
                Assert.Same(config, AppConfig.Load());
            }
            finally
            {
                Engine.SaveConfig("2481", "test_service", Verifier);
            }
        }

        [Fact]
        public void ServerTypesAndAliasesGiveTheirUrls()
        {
            Assert.Equal(ServerConfig.ServerType.production, ServerConfig.getEnvironmentFromString("prod_service"));
            Assert.Equal(ServerConfig.ServerType.sandbox, ServerConfig.getEnvironmentFromString("prod_sandbox"));
            Assert.Equal(ServerConfig.ServerType.dev_sandbox, ServerConfig.getEnvironmentFromString("dev_sandbox"));
            // Names are matched exactly, so a name with different casing throws.
            Assert.Throws<Exception>(() => ServerConfig.getEnvironmentFromString("Production"));
            try
            {
                URLConfig.initialize(ServerConfig.ServerType.production);
                Assert.Equal("https://ssl.sp.platform-api.example/social/api/jsonrpc/v2.03", URLConfig.PF_API_DOMAIN_SSL_URL_v203);
                // test_sandbox is a server type, yet initialize rejects it with an exception.
                Assert.Throws<Exception>(() => URLConfig.initialize(ServerConfig.ServerType.test_sandbox));
            }
            finally
            {
                URLConfig.initialize(ServerConfig.ServerType.test_service);
            }
        }

        [Fact]
        public void StringResourcesComeFromTheLanguageVariantOrTheDefault()
        {
            // Nulls the private static singleton so the next GetInstance reads the resource files
            // again.
            var field = typeof(SDKStringResources).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            string variant = "Assets/Ixdalor/Resources/Settings/" + Const.SDKIxdalorName + "_strings_ja.xml";
            try
            {
                field.SetValue(null, null);
                Assert.Equal("No ad is available right now.", SDKStringResources.GetInstance().adGetErrorTitle);
                Assert.Equal("OK", SDKStringResources.GetInstance().ngcommandTimeoutAlertOkLabel);

                // the editor's accept language is ja-jp
                File.WriteAllText(variant, "<SDKStringResources><adGetErrorTitle>広告がありません</adGetErrorTitle></SDKStringResources>");
                field.SetValue(null, null);
                Assert.Equal("広告がありません", SDKStringResources.GetInstance().adGetErrorTitle);
            }
            finally
            {
                // Deletes the variant and clears the singleton so other tests get the default
                // strings.
                File.Delete(variant);
                field.SetValue(null, null);
            }
        }
    }
}
