using System;
using System.IO;
using Imagine.Framework;
using UnityEngine;
using Zenject;

/// <summary>
/// Starts the client headless: scene "ILE" holds the root container ("InjectionRoot", installed by
/// ILEModule) and the start-up behaviour; every activity change reloads it. The first argument is
/// the launch URL (e.g. "?activity=MatchItUp&amp;dataset=1"); input comes as typed lines on standard
/// input ("click 400 300", "key Space", "wait 60" ...). The run stops once the first activity has
/// ended and the input is used up.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var root = AppContext.BaseDirectory;
        while (root != null && !Directory.Exists(Path.Combine(root, "Resources")))
        {
            root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
        }
        Player.ResourcesPath = Path.Combine(root ?? ".", "Resources");
        Player.Paced = false;
        if (args.Length > 0)
        {
            // A web page's address carries the query or fragment the URL parsers read.
            Player.AbsoluteURL = args[0].StartsWith("?") || args[0].StartsWith("#") ? "http://localhost/" + args[0] : args[0];
        }

        var scenesLoaded = 0;
        Player.SceneLoader = name =>
        {
            if (name != "ILE")
            {
                return;
            }
            scenesLoaded++;
            var injectionRoot = new GameObject("InjectionRoot");
            var compositionRoot = injectionRoot.AddComponent<CompositionRoot>();
            compositionRoot.Installers = new MonoInstaller[] { injectionRoot.AddComponent<ILEModule>() };
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("Bootstrap").AddComponent<Bootstrap>();
        };

        Player.LoadScene("ILE");
        Player.Run(until: () => scenesLoaded > 1 && Player.InputUsedUp);
        return 0;
    }
}
