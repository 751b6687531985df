/*
 * Exercises the utility layer, with each test class instance calling Engine.Editor() before its
 * test runs. Covered areas are image loading and its cache, a frame-driven timer, platform and
 * device-id queries, shell command execution, hashing, verifier decoding, typed hashtable lookups
 * with defaults, and the parsing rules of ad data and ad errors.
 */
using System.Collections;
using Ixdalor.Ad;
using Ixdalor.Core.Base.Net;
using Ixdalor.Core.Base.Util;
using Ixdalor.Core.SDK;
using UnityEngine;
using Xunit;

namespace Ixdalor.Tests
{
    public class UtilTests
    {
        public UtilTests()
        {
            Engine.Editor();
        }

        /// <summary>
        /// Writes a fixed byte table to a temp file and returns its file URI, so the loader can
        /// fetch it without a server. The requested width and height are cast to single bytes at
        /// fixed offsets, so only values up to 255 come through unchanged.
        /// </summary>
        private static string WritePng(int width, int height)
        {
            var png = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52,
                0, 0, 0, (byte)width, 0, 0, 0, (byte)height, 8, 6, 0, 0, 0 };
            // A fresh Guid per call keeps every generated file separate, so deleting one in a test
            // touches no other.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            File.WriteAllBytes(path, png);
            return new Uri(path).AbsoluteUri;
        }

        [Fact]
        public void ImageLoaderDownloadsCachesAndReportsErrors()
        {
            string url = WritePng(3, 2);
            var loader = ImageLoader.Create(url, 1, 1);
            // The first call only starts the download and returns null. The texture appears once
            // frames have run.
            Assert.Null(loader.LoadTexture2D());
            Engine.RunUntil(() => loader.LoadTexture2D() != null);
            Assert.Equal(3, loader.LoadTexture2D().width);
            Assert.Equal(2, loader.LoadTexture2D().height);

            // the next loader of that URL reads the cache
            Engine.Frames(1);
            // The source file is deleted before the second loader starts, so its width of 3 can
            // only come from the cache filled by the first load.
            File.Delete(new Uri(url).LocalPath);
            var cached = ImageLoader.Create(url, 1, 1);
            cached.LoadTexture2D();
            Engine.Frames(1);
            Assert.Equal(3, cached.LoadTexture2D().width);

            string error = null;
            var failing = ImageLoader.Create(url + ".missing", 1, 1);
            failing.OnLoadError += e => error = e;
            failing.LoadTexture2D();
            // The error arrives through the OnLoadError event after frames run, so the test waits
            // for it. A failed loader then returns a null texture.
            Engine.RunUntil(() => error != null);
            Assert.Null(failing.LoadTexture2D());
        }

        [Fact]
        public void UnityTimerFiresAfterTheTimeoutRestartsOnResetAndStops()
        {
            var caller = new GameObject("caller");
            int fired = 0;
            // fired stays 0 for 20 frames after the reset and becomes 1 within the next 11. So the
            // reset restarts the count, and the 3 second timeout elapses between the 21st and 31st
            // frame after it.
            var timer = UnityTimer.GetInstance(caller, () => fired++, 3f);
            timer.StartTimer();
            Engine.Frames(20);
            timer.ResetTimer();
            Engine.Frames(20);
            Assert.Equal(0, fired);
            Engine.Frames(11);
            Assert.Equal(1, fired);

            // Stopping right after starting cancels the pending callback, even across 40 frames,
            // well past the timeout.
            timer.StartTimer();
            timer.StopTimer();
            Engine.Frames(40);
            Assert.Equal(1, fired);

            // a destroyed caller gets no callback
            timer.StartTimer();
            UnityEngine.Object.Destroy(caller);
            Engine.Frames(40);
            Assert.Equal(1, fired);
        }

        [Fact]
        public async Task RuntimeChecksThePlatformKeepsIdsAndRunsCommands()
        {
            Assert.True(Runtime.IsUnityEditorOrPCPlayer());
            Assert.True(Runtime.IsRunnableInUnityEditor());
            Assert.Equal(Runtime.GetDUID(), Runtime.GetDUID());
            Assert.Matches("^[0-9a-f]{40}$", Runtime.GetHashDeviceId());
            // Standard output is returned with its trailing newline. A nonzero exit ("false") or a
            // null command yields null.
            Assert.Equal("hi\n", Runtime.ExecCommand("echo", "hi", null));
            Assert.Null(Runtime.ExecCommand("false", null, null));
            Assert.Null(Runtime.ExecCommand(null, null, null));
            // a command that fills its error pipe before it ends
            Assert.Equal("done\n", await Task.Run(() => Runtime.ExecCommand("sh", "-c \"seq 30000 >&2; echo done\"", null)).WaitAsync(TimeSpan.FromSeconds(20)));

            // With the platform set to Android, GetDUID throws and ExecCommand returns null
            // instead of running anything.
            Application.platform = RuntimePlatform.Android;
            Assert.True(Runtime.IsAndroid());
            Assert.False(Runtime.IsIOS());
            Assert.Throws<Exception>(() => Runtime.GetDUID());
            Assert.Null(Runtime.ExecCommand("echo", "hi", null));
            Application.internetReachability = NetworkReachability.NotReachable;
            Assert.False(Runtime.IsNetworkAvailable());
            // Reachability is restored at the end so later tests still see a network.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        [Fact]
        public void HashesAndTheVerifier()
        {
            // The hex and Base64 forms encode the same 20-byte digest, hex in lowercase. A null
            // input gives an empty Base64 string.
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", SHA1Util.GetSHA1Hex("abc"));
            Assert.Equal("qZk+NkcGgWq6PiVxeFDCbJzQ2J0=", SHA1Util.GetSHA1Base64("abc"));
            Assert.Equal(string.Empty, SHA1Util.GetSHA1Base64(null));
            Assert.Equal("0aff", SHA1Util.HexStringFromBytes(new byte[] { 0x0A, 0xFF }));

            Assert.Equal("example-consumer-secret", Decrypt.DecryptVerifier("gbkcEQ3X9NTIRwvBCcyYUKMji2Jgtnni3JabNnOk7Ap="));
            // Input that is not Base64 fails with this exact message. Well-formed Base64 that the
            // decoder rejects also throws.
            Assert.Equal("verifier is Invalid.", Assert.Throws<Exception>(() => Decrypt.DecryptVerifier("not base64!")).Message);
            Assert.Throws<Exception>(() => Decrypt.DecryptVerifier("bm90IGEgdmVyaWZpZXI="));
        }

        [Fact]
        public void DictionaryStringAndDateRules()
        {
            // Values are deliberately mixed: "bad" is not numeric, "TRUE" and "1.5" are strings,
            // and "list" is an ArrayList. This checks conversion, defaults and type mismatches.
            var dic = new Hashtable { { "n", "12" }, { "bad", "x" }, { "b", "TRUE" }, { "f", "1.5" }, { "list", new ArrayList() } };
            Assert.Equal(12, DicUtil.GetInt(dic, "n"));
            // An unparsable value, or a null dictionary, returns the supplied default (7 here)
            // instead of throwing.
            Assert.Equal(7, DicUtil.GetInt(dic, "bad", 7));
            Assert.Equal(7, DicUtil.GetInt(null, "n", 7));
            Assert.True(DicUtil.GetBool(dic, "b"));
            // GetBool on "12" is false, so only true-like strings count and numbers other than "1"
            // do not.
            Assert.False(DicUtil.GetBool(dic, "n"));
            Assert.Equal(1.5m, DicUtil.GetDecimal(dic, "f"));
            Assert.NotNull(DicUtil.GetList(dic, "list"));
            // GetDic on an ArrayList value returns null rather than converting it.
            Assert.Null(DicUtil.GetDic(dic, "list"));
            DicUtil.AddStr(dic, "n", "13");
            Assert.Equal("13", DicUtil.GetStr(dic, "n"));
            Assert.False(DicUtil.Exist(new Hashtable()));
            Assert.True(DicUtil.Exist(dic));

            Assert.True(StringUtil.True("TRUE"));
            Assert.True(StringUtil.True("1"));
            // No trimming is done, so a leading space makes "true" false. Null is false as well.
            Assert.False(StringUtil.True(" true"));
            Assert.False(StringUtil.True(null));

            // Milliseconds divided by 1000, minus epoch seconds, may be 1 when a second boundary
            // falls between the two calls.
            Assert.InRange(DateUtil.GetCurrentMilliseconds() / 1000 - DateUtil.GetUnixEpoc(), 0, 1);
            Assert.InRange(DateUtil.GetUnixEpoc(), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }

        [Fact]
        public void AdDataAndAdErrorRules()
        {
            // frameId accepts the enum name ("Frame2") or a bare number ("3"). A missing iconSize
            // height defaults to 48. Long values are narrowed to int. An empty table throws
            // ArgumentException.
            var data = new AdData(new Hashtable { { "title", "T" }, { "index", 2L }, { "frameId", "Frame2" },
                { "iconSize", new Dictionary<string, object> { { "width", 57L } } } });
            Assert.Equal(FrameId.Frame2, data.FrameId);
            Assert.Equal(57, data.IconSize.width);
            Assert.Equal(48, data.IconSize.height);
            Assert.Equal(2, data.Index);
            Assert.Equal(FrameId.Frame3, new AdData(new Hashtable { { "frameId", "3" } }).FrameId);
            Assert.Throws<ArgumentException>(() => new AdData(new Hashtable()));

            // Status 0 maps to INTERNAL_ERROR. -9000 maps to NETWORK_ERROR with code 0. 500 maps
            // to SERVER_ERROR keeping 500. -1 maps to NETWORK_ERROR keeping -1.
            Assert.Equal(ErrorType.INTERNAL_ERROR, AdError.CreateAdError(new HttpError(0, "x")).ErrorType);
            var network = AdError.CreateAdError(new HttpError(-9000, "x"));
            Assert.Equal(new object[] { ErrorType.NETWORK_ERROR, 0 }, new object[] { network.ErrorType, network.Code });
            var server = AdError.CreateAdError(new HttpError(500, "x"));
            Assert.Equal(new object[] { ErrorType.SERVER_ERROR, 500 }, new object[] { server.ErrorType, server.Code });
            var other = AdError.CreateAdError(new HttpError(-1, "x"));
            Assert.Equal(new object[] { ErrorType.NETWORK_ERROR, -1 }, new object[] { other.ErrorType, other.Code });
        }
    }
}
