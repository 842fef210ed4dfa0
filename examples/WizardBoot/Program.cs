// Does the engine's part for 001_Wizard and no more. Scenes are not written: the table below says
// which objects, with which of the program's own components, each scene holds; when the program
// loads a scene they are made, then the frame loop runs. The log tells the scenes as they load and
// what the start has reached after each frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Cute;
using UnityEngine;
using UnityEngine.SceneManagement;
using Wizard;

namespace WizardBoot
{
    public static class Program
    {
        // Scene name -> its root objects: the object's name and its components.
        public static readonly Dictionary<string, (string name, Type[] components)[]> Scenes = new Dictionary<string, (string, Type[])[]>
        {
            ["_Boot"] = new[]
            {
                ("BootApp", new[] { typeof(BootApp) }),
                ("SystemSeed", new[] { typeof(SystemSeed) }),
                ("NetworkSeed", new[] { typeof(NetworkSeed) }),
                ("GameSeed", new[] { typeof(GameSeed) }),
            },
            ["_System"] = new[]
            {
                ("_System", new[] { typeof(BootSystem), typeof(Cute.SceneManager), typeof(AssetManager), typeof(SavedataManager), typeof(DeviceManager), typeof(QualityManager), typeof(ResourcesManager), typeof(AudioManager), typeof(MovieManager), typeof(DebugManager) }),
            },
            ["_Network"] = new[] { ("_Network", new[] { typeof(BootNetwork), typeof(NetworkManager) }) },
            ["_Game"] = new[] { ("_Game", new[] { typeof(GameSystem), typeof(SetUp), typeof(UIManager), typeof(VideoHostingManager), typeof(VideoHostingUtil), typeof(TaskManager) }) },
            ["_Blank"] = new[] { ("BlankScene", new[] { typeof(BlankScene) }) },
            ["_Splash"] = new[] { ("SplashController", new[] { typeof(SplashController) }) },
            ["GameTitle"] = new[] { ("GameTitleController", new[] { typeof(GameTitleController) }) },
            ["Title"] = new[] { ("TitleController", new[] { typeof(TitleController) }), ("TwitterShareObject", new[] { typeof(Twitter) }) },
            ["SoftwareReset"] = new[] { ("SoftwareResetScene", new[] { typeof(SoftwareResetScene) }) },
        };

        // The audio manager's three source pools, children that the scene wires to its fields.
        static readonly string[] AudioPools = { "_bgmParent", "_seParent", "_voiceParent" };

        static readonly List<(string what, Func<bool> reached)> Milestones = new List<(string, Func<bool>)>();

        // Hooks the table to the engine's scene loads and asks for the boot scene.
        public static void Start()
        {
            Milestones.Clear();
            foreach (FieldInfo field in typeof(Toolbox).GetFields(BindingFlags.Public | BindingFlags.Static))
                if (typeof(MonoBehaviour).IsAssignableFrom(field.FieldType))
                    Milestones.Add(("Toolbox." + field.Name + " registered", () => field.GetValue(null) != null));
            Milestones.Add(("Toolbox.isFrameWorkLoaded() is true", Toolbox.isFrameWorkLoaded));
            Milestones.Add(("culture set", () => CultureInfo.DefaultThreadCurrentCulture != null));
            FieldInfo savePath = typeof(AssetManager).GetField("savePath", BindingFlags.NonPublic | BindingFlags.Instance);
            Milestones.Add(("save path created", () => Toolbox.AssetManager != null && (string)savePath.GetValue(Toolbox.AssetManager) != string.Empty));
            Milestones.Add(("ToolboxGame.UIManager registered", () => ToolboxGame.UIManager != null));
            Milestones.Add(("ToolboxGame.SetUp registered", () => ToolboxGame.SetUp != null));
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= Populate;
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += Populate;
            UnityEngine.SceneManagement.SceneManager.LoadScene("_Boot");
        }

        // Unhooks the table from the engine's scene loads.
        public static void Stop() => UnityEngine.SceneManagement.SceneManager.sceneLoaded -= Populate;

        // One frame, then a line for each milestone reached in it.
        public static void Step()
        {
            EngineLoop.Step();
            foreach ((string what, Func<bool> reached) in Milestones.ToArray())
            {
                if (!reached()) continue;
                Milestones.Remove((what, reached));
                UnityEngine.Debug.Log("[boot] frame " + Time.frameCount + ": " + what + (what == "culture set" ? ": " + CultureInfo.DefaultThreadCurrentCulture.Name : ""));
            }
        }

        static void Populate(Scene scene, LoadSceneMode mode)
        {
            if (!Scenes.TryGetValue(scene.name, out (string name, Type[] components)[] objects))
            {
                UnityEngine.Debug.LogError("[boot] scene '" + scene.name + "' was asked for, and no scene content ships with the program");
                return;
            }
            string next = Toolbox.SceneManager != null && scene.name == "_Blank" ? ", to carry the change to " + Toolbox.SceneManager.SceneChangeParameter.NextScene : "";
            UnityEngine.Debug.Log("[boot] frame " + Time.frameCount + ": scene '" + scene.name + "' loaded (" + mode + next + ")");
            foreach ((string name, Type[] components) in objects)
            {
                var go = new GameObject(name);
                go.SetActive(false);
                foreach (Type type in components) go.AddComponent(type);
                if (go.GetComponent<AudioManager>() is AudioManager audio)
                    foreach (string pool in AudioPools)
                    {
                        var parent = new GameObject(pool.Trim('_'));
                        parent.transform.SetParent(go.transform);
                        typeof(AudioManager).GetField(pool, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(audio, parent);
                    }
                go.SetActive(true);
            }
        }

        public static void Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
            Start();
            // At the engine's pace, so that the network's answers come in the frames they would.
            for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
            {
                Step();
                Thread.Sleep(1000 / 60);
            }
            UnityEngine.Debug.Log("[boot] frame " + Time.frameCount + ": stopped in scene '" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "'");
        }
    }
}
