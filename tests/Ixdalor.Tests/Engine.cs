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
        private static AdServer.AdServer server;

        public static void RunUntil(Func<bool> done, float seconds = 0.1f)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "timed out");
                Host.Step(seconds);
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
