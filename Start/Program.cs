using System;
using System.Collections.Generic;
using System.IO;
using Imagine.Framework;
using Imagine.Interface.Framework;
using Imagine.Interface.Static;
using UnityEngine;
using Zenject;

/// <summary>
/// Starts the client headless: scene "ILE" holds the root container ("InjectionRoot", installed by
/// ILEModule) and the start-up behaviour; every activity change reloads it. The first argument is
/// the launch URL (e.g. "?activity=MatchItUp&amp;dataset=1"); input comes as typed lines on standard
/// input ("click 400 300", "key Space", "wait 60", "await TEXT" ...). The run prints the scores and stops
/// once an activity has ended and the input is used up; an automation test goes on through its test
/// modes by itself.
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
        // Each run starts from the client's preference defaults (request timeouts, product ...).
        Player.PersistentDataPath = Directory.CreateTempSubdirectory("ile-").FullName;
        File.Copy(Path.Combine(root ?? ".", "Start", "PlayerPrefs.txt"), Path.Combine(Player.PersistentDataPath, "PlayerPrefs.txt"));
        // Frames follow the wall clock, as the engine's do: the automation and some timers go by
        // the system clock while the activities go by game time.
        Player.Paced = true;
        Player.SetScreenSize(800, 600);
        if (args.Length > 0)
        {
            // A web page's address carries the query or fragment the URL parsers read.
            Player.AbsoluteURL = args[0].StartsWith("?") || args[0].StartsWith("#") ? "http://localhost/" + args[0] : args[0];
            // The launcher saves the launch parameters as preferences before the client starts
            // (its URL handler then overrides those it knows), e.g. ProductFeature=Spanish.
            var parameters = System.Web.HttpUtility.ParseQueryString(new Uri(Player.AbsoluteURL).Query);
            foreach (string key in parameters)
            {
                PlayerPrefs.SetString(key, parameters[key]);
            }
        }

        // The engine's prefabs are not in this tree: each is a blank placeholder object named after
        // it, with a camera where it is one of the cameras.
        Player.ResourceLoader = (path, type) =>
        {
            if (path.StartsWith("Materials/"))
            {
                return new Material(Shader.Find("Diffuse")) { name = Path.GetFileName(path) };
            }
            if (path.StartsWith("Fonts/"))
            {
                return new Font { name = Path.GetFileName(path) };
            }
            if (!path.StartsWith("Prefabs/"))
            {
                return null;
            }
            var placeholder = new GameObject(Path.GetFileName(path));
            if (path.StartsWith("Prefabs/Cameras/"))
            {
                StageCamera(placeholder);
            }
            else if (path.StartsWith("Prefabs/LoadingScreen"))
            {
                Part(placeholder, "LoadingText").AddComponent<TextMesh>();
                Part(placeholder, "StatusText").AddComponent<TextMesh>();
                Part(placeholder, "LoadingBarProgress").AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
            }
            else if (path == "Prefabs/NetworkLoading" || path == "Prefabs/SlowNetworkMessage")
            {
                placeholder.AddComponent<Animation>();
            }
            return placeholder;
        };

        Bootstrap bootstrap = null;
        var activityEnded = false;
        Player.SceneLoader = name =>
        {
            if (name != "ILE")
            {
                return;
            }
            // Reloading after an activity has started means that activity has ended (the old
            // scene is gone by now, so the engine's null check would call its Bootstrap null).
            if (!ReferenceEquals(bootstrap, null) && bootstrap.Orchestrator != null)
            {
                // The automation plays the next test mode by itself; any other activity needs input.
                activityEnded = !Persistent.NextActivity.StartsWith("Test_");
                // The ended activity's scores, as the framework keeps them for the engine.
                var scores = bootstrap.Container.Resolve<ISequenceDataProvider>();
                foreach (var mastery in scores.MasteryScores ?? new Dictionary<string, bool>())
                {
                    Console.WriteLine("Score: " + mastery.Key + (mastery.Value ? " mastered" : " not mastered"));
                }
                foreach (var percentage in scores.PercentageScores ?? new Dictionary<string, ActivityPercentageData>())
                {
                    Console.WriteLine("Score: " + percentage.Key + " " + percentage.Value.NumCorrect + "/" + percentage.Value.NumPossible);
                }
            }
            if (activityEnded && Player.InputUsedUp)
            {
                // Nobody is left to play the next one: the run ends with the scene empty.
                return;
            }
            var injectionRoot = new GameObject("InjectionRoot");
            var compositionRoot = injectionRoot.AddComponent<CompositionRoot>();
            compositionRoot.Installers = new MonoInstaller[] { injectionRoot.AddComponent<ILEModule>() };
            StageCamera(new GameObject("Main Camera") { tag = "MainCamera" });
            bootstrap = new GameObject("Bootstrap").AddComponent<Bootstrap>();
        };

        Player.Levels.Add("ILE");
        Player.LoadScene("ILE");
        Player.Run(until: () => activityEnded && Player.InputUsedUp);
        return 0;
    }

    /// <summary>
    /// The cameras look at the 800 by 600 stage, whose world y runs downwards from 0.
    /// </summary>
    private static void StageCamera(GameObject gameObject)
    {
        var camera = gameObject.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 300;
        gameObject.transform.position = new Vector3(400, -300, -10);
    }

    private static GameObject Part(GameObject parent, string name)
    {
        var part = new GameObject(name);
        part.transform.parent = parent.transform;
        return part;
    }
}
