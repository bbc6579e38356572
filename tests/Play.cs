// Drives the example host as a user would, and starts the program afresh for each test (the scripts keep static state).
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests share static state and one prefs file, so parallel runs are turned off.
/// </summary>
public static class Play
{
    static Play()
    {
        Scenes.Register();
        // A prefs file in the temp folder keeps test runs apart from any other prefs.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "Program.tests.PlayerPrefs.json");
    }

    // A new run of the program: an empty PlayerPrefs file, unless the last run's is kept
    public static void Start(string scene, bool keepPrefs = false)
    {
        Runtime.Reset();
        if (!keepPrefs) File.WriteAllText(PlayerPrefs.path, "{}");
        // Every static field in fgStorage's assembly goes back to 0 or null (constants cannot be
        // set). Each static constructor is then called directly, because the runtime runs one only
        // once, so the initialisers apply again.
        foreach (Type t in typeof(fgStorage).Assembly.GetTypes())
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (t.TypeInitializer != null) unsafe { ((delegate*<void>)t.TypeInitializer.MethodHandle.GetFunctionPointer())(); }
        }
        // The scene loads only after the reset, so its scripts see fresh statics.
        Runtime.Load(scene);
    }

    // Runs the host's commands; gives what they print
    public static string Do(params string[] commands)
    {
        StringWriter output = new StringWriter();
        foreach (string command in commands) Host.Command(command, output);
        return output.ToString();
    }

    public static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
}
