using System.Diagnostics;
using UnityEngine;
using Xunit;

// The SDK keeps process-wide singletons (Platform, AppConfig, SDKStringResources, AlertDialog).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixdalor.Tests
{
    /// <summary>
    /// Drives the Unity stand-in for the tests: frames until a condition holds, and the ad
    /// platform stand-in reached as the SDK's http_proxy.
    /// </summary>
    static class Engine
    {
        public const string Verifier = "gbujPH6S0UHBYhoLCwaBNSPvv9Oauwru9EmxNrUd4Hk=";

        private static AdServer.AdServer server;

        public static void Restart()
        {
            Ixdalor.Core.SDK.Platform.initialized = false;
            Ixdalor.Core.SDK.Platform.Initialize();
        }

        public static void SaveConfig(string appId, string serverType = "test_service", string verifier = Verifier)
        {
            Ixdalor.Core.SDK.AppConfig.Save(appId, serverType, verifier, 1, 1);
            Ixdalor.Core.SDK.AppConfig.ReLoad();
        }

        public static void RunUntil(Func<bool> done, float seconds = 0.1f)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                // Fails the test after twenty seconds of wall-clock time, whatever the simulated
                // clock shows.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "timed out");
                Host.Step(seconds);
                // Gives the background WWW tasks real time to finish between frames.
                Thread.Sleep(5);
            }
        }

        public static void Frames(int count, float seconds = 0.1f)
        {
            for (int i = 0; i < count; i++)
            {
                Host.Step(seconds);
            }
        }

        public static void UseAdServer()
        {
            server ??= AdServer.AdServer.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("http_proxy", server.Url);
        }

        public static void Editor()
        {
            Application.platform = RuntimePlatform.OSXEditor;
        }
    }
}
