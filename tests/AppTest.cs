/*
 * Base for the app's tests: each construction resets the static Session to nobody logged on and
 * the SDK to P, Start launches the app through Host, and the helpers check or wait for lines in
 * Emulator.Lines.
 */
using System;
using System.Linq;
using System.Threading;
using Android.OS;
using Android.Runtime;
using IxdeFen.Utils.Types;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the app as the example does, from a state with nobody logged on.</summary>
public abstract class AppTest
{
    protected AppTest()
    {
        Session.EBAToken = Session.QrCode = Session.BridgeUrl = Session.HighLightNotificationId = null;
        Session.IsLogon = false;
        Build.VERSION.SdkInt = BuildVersionCodes.P;
    }

    protected static void Start(params string[] extras)
    {
        Host.Launch(extras);
        // Drops the start-up lines, so tests see only what follows.
        Emulator.Lines.Clear();
    }

    protected static void Handle(params string[] events)
    {
        foreach (var e in events)
            Host.Handle(e);
    }

    protected static string Page => Host.Activity.PageOnScreen.Title;

    protected static int Count(string line) => Emulator.Lines.ToArray().Count(l => l == line);

    /// <summary>Waits for a line that starts so.</summary>
    protected static void Saw(string start) =>
        Assert.True(SpinWait.SpinUntil(() => Emulator.Lines.ToArray().Any(l => l.StartsWith(start)), 5000), start + " not in:\n" + string.Join("\n", Emulator.Lines));

    protected static void NotSeen(string line) => Assert.Equal(0, Count(line));
}
