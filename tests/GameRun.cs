using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host's scenes in-process, as `dotnet run --project host` does, with its own data
/// folder, plays commands and reads what the game printed. A second start sees the same folder with
/// the game's statics new, as a new process would.
/// </summary>
public sealed class GameRun : IDisposable
{
    private readonly StringWriter _out = new StringWriter();
    private readonly TextWriter _console = Console.Out;
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "bear-" + Guid.NewGuid().ToString("N"));
    public int ExpectedErrors;

    public GameRun()
    {
        Console.SetOut(_out);
        Start();
    }

    public string DataFolder { get { return Path.Combine(Folder, "data"); } }

    /// <summary>A new start with the same data folder.</summary>
    public void Start()
    {
        typeof(PlayerPrefsExt).GetField("_loaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        PlayerPrefsExt.data = new Hashtable();
        typeof(ImageManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Billing.Store.AnswerPaid = false;
        Forget(typeof(NatCamU.Core.NatCam), null);
        Forget(typeof(GoogleMobileAds.Api.RewardBasedVideoAd), GoogleMobileAds.Api.RewardBasedVideoAd.Instance);
        Device.DeviceServices.CameraPermission = true;
        UnityEngine.Random.InitState(1);
        Host.Start(DataFolder);
        Host.Frame();
    }

    /// <summary>Sets the stand-in's state (fields and event handlers) back to a new process's.</summary>
    private static void Forget(Type type, object target)
    {
        var flags = BindingFlags.NonPublic | BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
        foreach (var f in type.GetFields(flags).Where(f => !f.IsInitOnly))
            f.SetValue(target, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
    }

    public void Quit()
    {
        Host.Quit();
    }

    /// <summary>Runs each command as a typed line.</summary>
    public GameRun Do(params string[] lines)
    {
        foreach (var line in lines) Host.Run(line);
        return this;
    }

    /// <summary>Everything printed so far; Take also forgets it.</summary>
    public string Output { get { return _out.ToString(); } }

    public string Take()
    {
        var s = _out.ToString();
        _out.GetStringBuilder().Clear();
        return s;
    }

    public GameObject Find(string name) { return Host.Find(name); }
    public T Get<T>(string name) { return Find(name).GetComponent<T>(); }
    public bool Active(string name) { return Find(name) != null; }

    /// <summary>Builds a bear from the body bar to the legs.</summary>
    public GameRun BuildBear()
    {
        return Do("call GameController PlayClick", "wait 1", "drag Bear#2 0 0", "wait 3", "drag Color#3 0 0", "wait 2",
            "drag Face#1 0 0", "wait 2", "drag Ear#2 0 0", "wait 3", "drag Hand#2 0 0", "wait 2", "drag Legs#1 0 0", "wait 2");
    }

    /// <summary>The heart, its life animation and line: the food bar.</summary>
    public GameRun ToFood() { return BuildBear().Do("drag Heart 0 0", "wait 14"); }

    public GameRun ToAccessories() { return ToFood().Do("call BearBuilder SkipFood", "wait 4"); }

    /// <summary>The photo confirmed: the card bar.</summary>
    public GameRun ToCard()
    {
        return ToAccessories().Do("call BearBuilder SkipFood", "wait 3", "call BearBuilder MakePhoto", "call BearBuilder ConfirmPhoto", "wait 6");
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        var errors = Engine.Errors.Count;
        Engine.Reset();
        try { Directory.Delete(Folder, true); } catch (IOException) { }
        Assert.True(errors == ExpectedErrors, "unexpected exceptions:\n" + Output);
    }
}
