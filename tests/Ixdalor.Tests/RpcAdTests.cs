/*
 * Runs the ad classes against the ad server that Engine.UseAdServer reaches through http_proxy. It
 * covers AdDataLoader fetching frames from a start index, the text dialog's show, proceed and
 * dismiss paths, the no-ad alert, the offerwall count, and JSON-RPC failures. Each test starts a
 * request and then steps frames with Engine.RunUntil until a callback sets a result.
 */
using System.Collections.Generic;
using Ixdalor.Ad;
using Ixdalor.Core.Base.Net;
using Ixdalor.Core.SDK;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using UnityEngine;
using Xunit;

namespace Ixdalor.Tests
{
    public class RpcAdTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts in the editor with the
        /// proxy pointing at the ad server.
        /// </summary>
        public RpcAdTests()
        {
            Engine.Editor();
            Engine.UseAdServer();
        }

        /// <summary>
        /// Handlers are attached before LoadAd, and frames run until one of them fires; the other
        /// half of the tuple stays null.
        /// </summary>
        private static (List<AdData> ads, AdError error) Load(int startIndex, params FrameId[] frames)
        {
            var loader = new AdDataLoader { StartIndex = startIndex };
            foreach (var frame in frames)
            {
                loader.AddFrame(frame);
            }
            List<AdData> ads = null;
            AdError error = null;
            loader.OnReceiveAds += (l, list) => ads = list;
            loader.OnFailedToReceiveAds += (l, e) => error = e;
            loader.LoadAd();
            Engine.RunUntil(() => ads != null || error != null);
            return (ads, error);
        }

        [Fact]
        public void AdDataLoaderGetsTheAdsOfItsFramesFromTheStartIndex()
        {
            // Start index 1 over frames 1 and 2 yields two ads, the second one from frame 2.
            var (ads, _) = Load(1, FrameId.Frame1, FrameId.Frame2);
            Assert.Equal(new[] { "Sky Rally", "Deep Dive" }, ads.Select(a => a.Title));
            Assert.Equal(FrameId.Frame2, ads[1].FrameId);
            Assert.Equal(48, ads[1].IconSize.height);
            Assert.Equal("http://cdn.test-pf.vendor.example/icons/d101.png", ads[0].IconUrl);

            // from index 2 frame 2 has only an entry without an id, which is skipped
            (ads, _) = Load(2, FrameId.Frame1, FrameId.Frame2, FrameId.Frame1);
            Assert.Equal(new[] { "Gem Keeper", "Tiny Farm" }, ads.Select(a => a.Title));

            // A frame with no offers gives no list and a NO_FILL error.
            var (none, error) = Load(1, FrameId.Frame3);
            Assert.Null(none);
            Assert.Equal(ErrorType.NO_FILL, error.ErrorType);
        }

        [Fact]
        public void TextDialogShowsTheEntryAndProceedOpensTheClickUrl()
        {
            var dialog = new AdTextDialog(FrameId.Frame1);
            var events = new List<string>();
            dialog.OnReceiveAd += ad => events.Add("received");
            dialog.OnDismissScreen += ad => events.Add("dismissed");
            // Captures the count of opened URLs at the moment of the event, for the order check
            // below.
            dialog.OnLeaveApplication += ad => events.Add("left:" + Application.OpenedURLs.Count);
            Assert.False(dialog.IsShowing());
            dialog.LoadAd();
            Engine.RunUntil(() => events.Contains("received"));

            dialog.Show();
            Engine.Frames(1);
            Assert.True(dialog.IsShowing());
            Assert.Contains("Castle Quest", Host.Texts);
            Assert.Contains("Build your castle today!", Host.Texts);
            Assert.Contains("Later", Host.Texts);
            int opened = Application.OpenedURLs.Count;
            Host.Click("Play now");
            Engine.RunUntil(() => Application.OpenedURLs.Count > opened);
            Assert.Equal("http://store.vendor.example/apps/castle-quest", Application.OpenedURLs.Last());
            // OnLeaveApplication comes before the URL is opened
            Assert.Equal(new[] { "received", "dismissed", "left:" + opened }, events);
            Assert.False(dialog.IsShowing());

            dialog.Show();
            Engine.Frames(1);
            // Later only closes the dialog: the count of opened URLs stays at the single one from
            // Play now.
            Host.Click("Later");
            Engine.Frames(10);
            Assert.Equal("dismissed", events.Last());
            Assert.Equal(opened + 1, Application.OpenedURLs.Count);
        }

        [Fact]
        public void TextDialogWithoutAnAdShowsTheNoAdAlert()
        {
            var dialog = new AdTextDialog(FrameId.Frame2);
            AdError error = null;
            bool dismissed = false;
            dialog.OnFailedToReceiveAd += (ad, e) => error = e;
            dialog.OnDismissScreen += ad => dismissed = true;
            dialog.LoadAd();
            Engine.RunUntil(() => error != null);
            Assert.Equal(ErrorType.NO_FILL, error.ErrorType);

            dialog.Show();
            // With no ad, Show raises the dismiss event at once, before any frame runs, and the
            // no-ad alert is drawn afterwards.
            Assert.True(dismissed);
            Engine.Frames(1);
            Assert.Contains("No ad is available right now.", Host.Texts);
            Host.Click("OK");
            Engine.Frames(2);
            Assert.DoesNotContain("No ad is available right now.", Host.Texts);
        }

        [Fact]
        public void OfferwallCountsTheFramesOffers()
        {
            int count = -1;
            new AdOfferwall(FrameId.Frame1).GetNumberOfAds(n => count = n, null);
            Engine.RunUntil(() => count >= 0);
            // Frame 1 has three offers on the ad server.
            Assert.Equal(3, count);
        }

        /// <summary>
        /// Sends one JSON-RPC call with an unknown ad id and returns its error, or null on success.
        /// </summary>
        private static HttpError Call(string method)
        {
            HttpError error = null;
            bool done = false;
            var client = new IxdalorJsonRpcClient();
            client.OnSuccess += response => done = true;
            client.OnError += e => { error = e; done = true; };
            client.CallMethod(URLConfig.PF_API_DOMAIN_SSL_URL_v203, method, new Dictionary<string, object> { { "adId", "nope" } });
            Engine.RunUntil(() => done);
            return error;
        }

        [Fact]
        public async Task RpcErrorsBecomeHttpErrorsAndAdErrors()
        {
            var rpc = Call("promotion.fireClick");
            Assert.Equal(400, rpc.Code);
            // The server's JSON-RPC error code and message come through as the HttpError's code
            // and description.
            Assert.Equal("Unknown ad: nope", rpc.Description);

            string consumerKey = Session.Instance.Credentials.ConsumerKey;
            try
            {
                // A different consumer key fails authorisation with 401; the finally block puts
                // the key back because Session is shared by all tests.
                Session.Instance.Credentials.ConsumerKey = "sdk_app_id:other";
                Assert.Equal(401, Call("promotionCount.get").Code);
            }
            finally
            {
                Session.Instance.Credentials.ConsumerKey = consumerKey;
            }

            try
            {
                // A proxy address where the connection fails gives NETWORK_ERROR with code 0.
                Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
                var (_, error) = Load(1, FrameId.Frame1);
                Assert.Equal(new object[] { ErrorType.NETWORK_ERROR, 0 }, new object[] { error.ErrorType, error.Code });
            }
            finally
            {
                Engine.UseAdServer();
            }

            // a body that is not JSON
            using (var notJson = WebApplication.CreateSlimBuilder().Build())
            {
                // Port 0 lets the OS pick a free port; after StartAsync, the first URL is the
                // bound address used as the proxy.
                notJson.Urls.Add("http://127.0.0.1:0");
                notJson.Run(context => context.Response.WriteAsync("not json"));
                await notJson.StartAsync();
                Environment.SetEnvironmentVariable("http_proxy", notJson.Urls.First());
                var (ads, error) = Load(1, FrameId.Frame1);
                // The proxy is switched back before the asserts, so a failing assert does not
                // leave requests going to a disposed server.
                Engine.UseAdServer();
                Assert.Null(ads);
                // A reply that is not JSON becomes SERVER_ERROR with code 400 and the raw body as
                // the description.
                Assert.Equal(new object[] { ErrorType.SERVER_ERROR, 400, "not json" }, new object[] { error.ErrorType, error.Code, error.Description });
            }

            try
            {
                // An empty app id leaves the platform uninitialised, so loading ads then fails
                // with INTERNAL_ERROR and code 0.
                Engine.SaveConfig("");
                Engine.Restart();
                var (_, error) = Load(1, FrameId.Frame1);
                Assert.Equal(new object[] { ErrorType.INTERNAL_ERROR, 0 }, new object[] { error.ErrorType, error.Code });
            }
            finally
            {
                Engine.SaveConfig("2481");
                Engine.Restart();
            }
        }
    }
}
