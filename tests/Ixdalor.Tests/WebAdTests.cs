/*
 * Checks the web-view ad views in two modes. In the editor they show host alerts; with
 * Application.platform set to Android, each view action becomes a JSON command recorded in
 * AndroidJavaClass.Calls, which Sent reads back by callMethod. Native callbacks are simulated by
 * sending Unity messages to the view's GameObject, which is named after the view class. The
 * constructor initializes the platform and clears the call log. Dispose clears the canned Answer
 * and returns the engine to editor mode, so each test sees only its own commands and replies.
 */
using System.Collections;
using System.Collections.Generic;
using Ixdalor.Ad;
using Ixdalor.Core.Base.Common;
using Ixdalor.Core.Base.Net;
using Ixdalor.Core.Base.Ui;
using Ixdalor.Core.SDK;
using UnityEngine;
using Xunit;

namespace Ixdalor.Tests
{
    public class WebAdTests : IDisposable
    {
        /// <summary>
        /// Every page URL the tests expect starts with this base.
        /// </summary>
        private const string Web = "http://sp.test-pf.vendor.example/";

        public WebAdTests()
        {
            Engine.Editor();
            Platform.Initialize();
            AndroidJavaClass.Calls.Clear();
        }

        public void Dispose()
        {
            AndroidJavaClass.Answer = null;
            Engine.Editor();
        }

        private static void Device()
        {
            Application.platform = RuntimePlatform.Android;
        }

        // The jsonparam of each command the device was sent, in order.
        private static List<IDictionary> Sent(string callMethod)
        {
            // The first argument of each recorded call is a JSON string whose "jsonparam" object
            // holds the command name and its settings. Filtering keeps the order in which the
            // commands were sent.
            return AndroidJavaClass.Calls
                .Select(c => (IDictionary)((IDictionary)Json.Deserialize((string)c.Item3[0]))["jsonparam"])
                .Where(p => (string)p["callMethod"] == callMethod).ToList();
        }

        // A message from the native side to the view's GameObject.
        private static void Native(string gameObject, string method, string arg)
        {
            // GameObject.Find must locate the object, so the view has to exist and not yet be
            // destroyed when this is called.
            GameObject.Find(gameObject).SendMessage(method, arg);
        }

        [Fact]
        public void IconBannerInTheEditor()
        {
            // Showing before any load gives the "no ad" alert and leaves the banner hidden.
            // Clicking OK clears the alert before the next steps.
            var banner = new AdIconListView(FrameId.Frame1);
            banner.Show(AdIconListView.BannerPosition.Top);
            Engine.Frames(1);
            Assert.Contains("No ad is available right now.", Host.Texts);
            Assert.False(banner.IsShowing());
            Host.Click("OK");

            bool received = false;
            banner.OnReceiveAd += ad => received = true;
            // In the editor, LoadAd raises OnReceiveAd at once, without advancing frames.
            banner.LoadAd();
            Assert.True(received);
            banner.Show(AdIconListView.BannerPosition.Bottom);
            Engine.Frames(1);
            Assert.True(banner.IsShowing());
            Assert.Contains("Ixdalor.Ad.AdIconListView appeared.", Host.Texts);
            banner.Hide();
            Engine.Frames(1);
            Assert.False(banner.IsShowing());
            Assert.DoesNotContain("Ixdalor.Ad.AdIconListView appeared.", Host.Texts);

            banner.DontDestroyOnLoad();
            // Both views use the GameObject name "AdIconListView". The banner's object survives
            // LoadLevel through DontDestroyOnLoad, and the final null Find shows the unprotected
            // Frame2 object did not.
            var other = new AdIconListView(FrameId.Frame2);
            Application.LoadLevel("Next");
            Assert.NotNull(GameObject.Find("AdIconListView"));
            banner.Destroy();
            Engine.Frames(1);
            Assert.Null(GameObject.Find("AdIconListView"));
        }

        [Fact]
        public void IconBannerOnADeviceSendsItsUrlSizeGravityAndVisibility()
        {
            Device();
            var banner = new AdIconListView(FrameId.Frame2);
            banner.LoadAd();
            var load = Sent("LoadUrl").Single();
            // The frame number goes into frame_id. The page loads hidden until Show sends
            // SetVisible.
            Assert.Equal(Web + "_xpromo_show_iconlist?frame_id=2", load["url"]);
            Assert.Equal(false, load["startVisible"]);
            Assert.Equal("AdIconListView", load["gameObjName"]);

            banner.Show(AdIconListView.BannerPosition.Top);
            banner.Show(AdIconListView.BannerPosition.Bottom);
            var shows = Sent("SetVisible");
            // 48 and 80 are Android's Gravity.TOP and Gravity.BOTTOM, and a width of -1 is
            // MATCH_PARENT. JSON numbers come back as long, hence the L suffixes.
            Assert.Equal(new object[] { 48L, 80L }, shows.Select(s => s["gravity"]));
            Assert.Equal(-1L, ((IDictionary)shows[0]["size"])["width"]);
            Assert.Equal(48L, ((IDictionary)shows[0]["size"])["height"]);
            Assert.Equal(true, shows[1]["visible"]);
            Assert.True(banner.IsShowing());

            // Each lifecycle call sends exactly one command of the matching name.
            banner.OnPause();
            banner.OnResume();
            Assert.Single(Sent("OnPause"));
            Assert.Single(Sent("OnResume"));
            banner.Destroy();
            Assert.Single(Sent("Destroy"));
        }

        [Fact]
        public void PopupLoadsHiddenAndShows()
        {
            // In the editor, showing an unloaded popup raises OnDismissScreen immediately and puts
            // up the "no ad" alert.
            var popup = new AdPopupDialog(FrameId.Frame1);
            bool dismissed = false;
            popup.OnDismissScreen += ad => dismissed = true;
            popup.Show();
            Assert.True(dismissed);
            Engine.Frames(1);
            Assert.Contains("No ad is available right now.", Host.Texts);
            Host.Click("OK");
            Engine.Frames(1);

            // the editor shows an alert when the page has loaded
            popup.LoadAd();
            Engine.Frames(1);
            Assert.Contains("Ixdalor.Ad.AdPopupDialog appeared.", Host.Texts);
            Host.Click("OK");
            Engine.Frames(1);

            Device();
            popup = new AdPopupDialog(FrameId.Frame1) { TrackingId = "t7" };
            popup.LoadAd();
            var load = Sent("LoadUrl").Single();
            // A TrackingId is appended as tracking_id after frame_id.
            Assert.Equal(Web + "_xpromo_show_popup?frame_id=1&tracking_id=t7", load["url"]);
            // Unlike the banner, the popup uses a fixed 250 width, a modal window and a tinted
            // layout background. It stays hidden after loading until Show.
            Assert.Equal(250L, ((IDictionary)load["size"])["width"]);
            Assert.Equal(true, load["isModalWindow"]);
            Assert.Equal("#99000000", load["layoutBackgroundColor"]);
            Assert.False(popup.IsShowing());
            popup.Show();
            Assert.True(popup.IsShowing());
        }

        [Fact]
        public void WallAndOfferwallLoadTheirPagesFullScreen()
        {
            Device();
            // Walls load on Show itself, with no separate LoadAd. Their pages are full height (-1)
            // and visible from the start.
            new AdWall(FrameId.Frame3).Show();
            new AdOfferwall(FrameId.Frame2) { TrackingId = "t9" }.Show();
            var loads = Sent("LoadUrl");
            Assert.Equal(new[] { Web + "_xpromo_show_wall?frame_id=3", Web + "_xpromo_show_offerwall?frame_id=2&tracking_id=t9" },
                loads.Select(l => (string)l["url"]));
            Assert.All(loads, l => Assert.Equal(-1L, ((IDictionary)l["size"])["height"]));
            Assert.All(loads, l => Assert.Equal(true, l["startVisible"]));
        }

        [Fact]
        public void PageCommandsOnAnAd()
        {
            var banner = new AdIconListView(FrameId.Frame1);
            var events = new List<string>();
            banner.OnReceiveAd += ad => events.Add("received");
            banner.OnFailedToReceiveAd += (ad, e) => events.Add(e.ErrorType.ToString());
            banner.OnLeaveApplication += ad => events.Add("left");
            banner.LoadAd();
            banner.Show(AdIconListView.BannerPosition.Top);
            events.Clear();

            // should_open_dialog=1 reports the ad as received and keeps it showing. The bare
            // command changes nothing. should_open_dialog=0 hides it and reports NO_FILL.
            Native("AdIconListView", "HandleOnShouldOverrideUrl", "ngcore://cmd/promotion_did_finish_loading#should_open_dialog=1");
            Native("AdIconListView", "HandleOnShouldOverrideUrl", "ngcore://cmd/promotion_did_finish_loading");
            Assert.True(banner.IsShowing());
            Native("AdIconListView", "HandleOnShouldOverrideUrl", "ngcore://cmd/promotion_did_finish_loading#should_open_dialog=0");
            Assert.False(banner.IsShowing());
            // /out decodes its url parameter, opens it and raises OnLeaveApplication.
            Native("AdIconListView", "HandleOnShouldOverrideUrl", "ngcore://cmd/out#url=http%3A%2F%2Fstore.vendor.example%2Fx%3Fa%3D1");
            Assert.Equal("http://store.vendor.example/x?a=1", Application.OpenedURLs.Last());
            // An http URL is not an ngcore command, so it adds no event. The event list stays at
            // three entries.
            Native("AdIconListView", "HandleOnShouldOverrideUrl", "http://sp.test-pf.vendor.example/out#url=http%3A%2F%2Fignored");
            Assert.Equal(new[] { "received", "NO_FILL", "left" }, events);

            // the inner dashboard's /out reaches the ad
            Device();
            // open_dashboard loads the decoded URL in a second view named "__DashboardDialog__".
            // That view's /out still reaches the ad's OnLeaveApplication, and its dismiss_window
            // sends SetVisible false.
            Native("AdIconListView", "HandleOnShouldOverrideUrl", "ngcore://cmd/open_dashboard#url=http%3A%2F%2Fsp.test-pf.vendor.example%2Fdash");
            Assert.Equal("http://sp.test-pf.vendor.example/dash", Sent("LoadUrl").Last()["url"]);
            Native("__DashboardDialog__", "HandleOnShouldOverrideUrl", "ngcore://cmd/out#url=http%3A%2F%2Fstore.vendor.example%2Fy");
            Assert.Equal("left", events.Last());
            Assert.Equal("http://store.vendor.example/y", Application.OpenedURLs.Last());
            Native("__DashboardDialog__", "HandleOnShouldOverrideUrl", "ngcore://cmd/dismiss_window");
            Assert.Equal(false, Sent("SetVisible").Last()["visible"]);
        }

        [Fact]
        public void DismissWindowAndTheBackButtonOnADialog()
        {
            Device();
            var wall = new AdWall(FrameId.Frame1);
            var events = new List<string>();
            wall.OnDismissScreen += ad => events.Add("dismissed");
            wall.OnLeaveApplication += ad => events.Add("left");
            wall.Show();
            // With an sdk_out parameter, dismiss_window opens that URL and raises "left" before
            // "dismissed", then hides the wall.
            Native("AdWall", "HandleOnShouldOverrideUrl", "ngcore://cmd/dismiss_window#sdk_out=http%3A%2F%2Fstore.vendor.example%2Fz");
            Assert.Equal(new[] { "left", "dismissed" }, events);
            Assert.Equal("http://store.vendor.example/z", Application.OpenedURLs.Last());
            Assert.False(wall.IsShowing());

            wall.Show();
            // Without sdk_out, only the dismiss event fires.
            Native("AdWall", "HandleOnShouldOverrideUrl", "ngcore://cmd/dismiss_window");
            Assert.Equal(new[] { "left", "dismissed", "dismissed" }, events);

            // back goes back once the page can, else it dismisses
            AndroidJavaClass.Answer = (method, args) => ((string)args[0]).Contains("CanBack") ? "{\"retValue\":\"true\"}" : null;
            // The Answer installed just above replies true to any call whose argument mentions
            // CanBack. With only one finished page, back still dismisses (third "dismissed") and
            // sends no GoBack.
            wall.Show();
            Native("AdWall", "HandleOnPageFinished", Web + "a");
            Native("AdWall", "HandleOnBackPressed", "");
            Assert.Empty(Sent("GoBack"));
            Assert.Equal(3, events.Count(e => e == "dismissed"));
            wall.Show();
            // After the second finished page, back sends one GoBack and the wall stays showing.
            Native("AdWall", "HandleOnPageFinished", Web + "b");
            Native("AdWall", "HandleOnBackPressed", "");
            Assert.Single(Sent("GoBack"));
            Assert.True(wall.IsShowing());
            // RefreshAd reloads the current page with a single Reload command.
            wall.RefreshAd();
            Assert.Single(Sent("Reload"));
        }

        [Fact]
        public void OnADeviceAMissingCommandTimesOut()
        {
            Device();
            var popup = new AdPopupDialog(FrameId.Frame1);
            var errors = new List<AdError>();
            popup.OnFailedToReceiveAd += (ad, e) => errors.Add(e);
            popup.LoadAd();
            // A finished page starts a wait for a page command. No error after 29 frames and one
            // 408 error by frame 31 put the timeout between them.
            Native("AdPopupDialog", "HandleOnPageFinished", Web + "_xpromo_show_popup");
            Engine.Frames(29);
            Assert.Empty(errors);
            Engine.Frames(2);
            Assert.Equal(408, errors.Single().Code);

            // a command in time stops the timer
            Native("AdPopupDialog", "HandleOnPageFinished", Web + "_xpromo_show_popup");
            Engine.Frames(10);
            // A command at frame 10 stops the wait, so 40 more frames add no second error.
            Native("AdPopupDialog", "HandleOnShouldOverrideUrl", "ngcore://cmd/promotion_did_finish_loading#should_open_dialog=1");
            Engine.Frames(40);
            Assert.Single(errors);

            // so does a pause
            Native("AdPopupDialog", "HandleOnPageFinished", Web + "_xpromo_show_popup");
            // Pausing also stops the wait started by this page.
            popup.OnPause();
            Engine.Frames(40);
            Assert.Single(errors);
        }

        [Fact]
        public void OnADeviceALoadErrorHidesTheAdAndAlertsAtTheTimeout()
        {
            Device();
            var banner = new AdIconListView(FrameId.Frame1);
            banner.LoadAd();
            banner.Show(AdIconListView.BannerPosition.Top);
            // A received error hides the banner at once. The "Network error" alert waits until the
            // same timeout has run out.
            Native("AdIconListView", "HandleOnReceivedError", "{\"errorCode\":-2,\"description\":\"offline\",\"failingUrl\":\"" + Web + "\"}");
            Assert.False(banner.IsShowing());
            Assert.Empty(Sent("ShowAlert"));
            Engine.Frames(31);
            var alert = Sent("ShowAlert").Single();
            Assert.Equal("Network error", alert["title"]);
            Assert.Equal("OK", alert["okLabel"]);
            // Dismissing the alert closes its AlertDialog object before the test ends.
            Native("AlertDialog", "HandleOnDismiss", "OK");
        }

        [Fact]
        public void PrivacyPolicy()
        {
            // In the editor the policy dialog shows a host alert, closed here with Cancel.
            var policy = new AdPrivacyPolicyDialog();
            policy.Show();
            Engine.Frames(1);
            Assert.Contains("Ixdalor.Ad.AdPrivacyPolicyDialog appeared.", Host.Texts);
            Host.Click("Cancel");
            Engine.Frames(1);

            Device();
            var events = new List<string>();
            policy.OnDismissScreen += d => events.Add("dismissed");
            policy.OnLeaveApplication += d => events.Add("left");
            policy.Show();
            // The policy URL carries no frame or tracking query.
            Assert.Equal(Web + "_ad_policy", Sent("LoadUrl").Single()["url"]);
            // /out raises OnLeaveApplication, and the native HandleOnDismiss raises
            // OnDismissScreen.
            Native("AdPrivacyPolicyDialog", "HandleOnShouldOverrideUrl", "ngcore://cmd/out#url=http%3A%2F%2Fvendor.example%2Fpolicy");
            Native("AdPrivacyPolicyDialog", "HandleOnDismiss", "");
            Assert.Equal(new[] { "left", "dismissed" }, events);

            // a load error shows the dashboard's error alert
            Native("AdPrivacyPolicyDialog", "HandleOnReceivedError", "{\"errorCode\":-2}");
            // Here the alert is titled "Connection error", not the ad's "Network error", and it
            // appears without advancing frames.
            Assert.Equal("Connection error", Sent("ShowAlert").Single()["title"]);
            Native("AlertDialog", "HandleOnDismiss", "OK");
        }

        [Fact]
        public void CookiesAndViewSettingsTravelWithTheCommands()
        {
            Device();
            // One SetCookies command carries the whole cookie map and the domain.
            WebViewCookie.SetCookies(Web, ".sp.test-pf.vendor.example", new Dictionary<string, string> { { "SP_SDK_DUID", "d1" } });
            var cookie = Sent("SetCookies").Single();
            Assert.Equal("d1", ((IDictionary)cookie["cookies"])["SP_SDK_DUID"]);
            Assert.Equal(".sp.test-pf.vendor.example", cookie["cookieDomain"]);

            var view = new WebView("PlainView");
            view.SetMargins(1, 2, 3, 4);
            view.SetGravity(80);
            view.SetLayoutBackgroundColor("#ff000000");
            // A null URL loads "about:blank". The fourth SetMargins argument becomes "bottom".
            // Only settings that were set travel with LoadUrl, so no "size" key is sent.
            view.LoadUrl(null);
            var load = Sent("LoadUrl").Single();
            Assert.Equal("about:blank", load["url"]);
            Assert.Equal(4L, ((IDictionary)load["margins"])["bottom"]);
            Assert.Equal(80L, load["gravity"]);
            Assert.Equal("#ff000000", load["layoutBackgroundColor"]);
            Assert.False(load.Contains("size"));
        }

        [Fact]
        public void CommandAndQueryRules()
        {
            // Only the ngcore scheme counts as a command. A null Uri is false, not an error.
            Assert.True(NgCommand.isNgCoreCmd(new Uri("ngcore://cmd/out")));
            Assert.False(NgCommand.isNgCoreCmd(new Uri("http://cmd/out")));
            Assert.False(NgCommand.isNgCoreCmd(null));
            Dictionary<string, string> got = null;
            // The handler is chosen by the URI path ("/out"). Fragment parameters are
            // percent-decoded, and a key with an empty value or no '=' maps to "".
            NgCommand.Dispose(new Uri("ngcore://cmd/out#url=a%20b&x=&flag"), new Dictionary<string, Action<Dictionary<string, string>>> { { "/out", p => got = p } });
            Assert.Equal(new Dictionary<string, string> { { "url", "a b" }, { "x", "" }, { "flag", "" } }, got);

            // The base's trailing slash and the path's leading slash are not doubled. A space
            // becomes %20, and a null value becomes an empty value. A null map adds no '?'.
            Assert.Equal("http://h/p?a=x%20y&b=", HttpUtils.GetUrl("http://h/", "/p", new Dictionary<string, string> { { "a", "x y" }, { "b", null } }));
            Assert.Equal("http://h/_ad_policy", HttpUtils.GetUrl("http://h/", "/_ad_policy", null));
            // A leading '?' is skipped, and %2B decodes to '+', not a space.
            Assert.Equal("1+1", HttpUtils.ParseQuery("?q=1%2B1")["q"]);

            // CanBack asks the view only from the second page on, and only while it is visible
            Device();
            AndroidJavaClass.Answer = (method, args) => "{\"retValue\":\"true\"}";
            var view = new WebView("BackView");
            view.LoadUrl(Web);
            Native("BackView", "HandleOnPageFinished", Web);
            // The native side answers true throughout, so each false result comes from the view's
            // own page count and visibility checks.
            Assert.False(view.CanBack());
            Native("BackView", "HandleOnPageFinished", Web + "2");
            Assert.True(view.CanBack());
            view.SetVisible(false);
            Assert.False(view.CanBack());
        }
    }
}
