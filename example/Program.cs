using System.Diagnostics;
using UnityEngine;

// The host's part: puts the Unity stand-in up with the sample scene, clicks the buttons named on
// the command line in turn (LABEL=TEXT types TEXT into the field after that label), advances frames
// until each click's work is done, and prints what the scene drew. Exits 1 when a button or label
// is missing, an answer does not come, or an ad request failed.
Directory.SetCurrentDirectory(AppContext.BaseDirectory);
var scene = new GameObject("AdSampleScene").AddComponent<AdSampleScene>();
Host.Step(0.1f);
var shown = new HashSet<string>(Host.Texts);
Console.WriteLine("Scene: " + string.Join(" | ", Host.Texts.Where(t => t.Length > 0)));
foreach (var arg in args)
{
    var typed = arg.IndexOf('=');
    var label = typed < 0 ? arg : arg.Substring(0, typed);
    if (!Host.Texts.Any(t => (typed < 0 ? t : t.Trim()) == label))
    {
        Console.Error.WriteLine("No " + (typed < 0 ? "button" : "label") + " \"" + label + "\" on the screen.");
        return 1;
    }
    if (typed < 0)
    {
        Host.Click(label);
    }
    else
    {
        Host.Type(label, arg.Substring(typed + 1));
    }
    var watch = Stopwatch.StartNew();
    var drawn = new List<string>();
    for (int frame = 0; frame < 20 || scene.Pending > 0; frame++)
    {
        if (watch.Elapsed > TimeSpan.FromSeconds(30))
        {
            Console.Error.WriteLine("\"" + arg + "\" got no answer.");
            return 1;
        }
        Host.Step(0.1f);
        Thread.Sleep(20);
        drawn.AddRange(Host.Texts.Where(t => t.Length > 0 && shown.Add(t)));
    }
    Console.WriteLine("[" + arg + "]");
    drawn.ForEach(t => Console.WriteLine("  " + t));
}
return scene.Failures == 0 ? 0 : 1;
