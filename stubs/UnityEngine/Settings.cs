// Stand-in for the game engine: the project and device settings that scripts read or set (layers,
// lighting, quality, displays, the system, the clipboard, the asset cache), kept in memory.
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public struct LayerMask
    {
        // The engine's built-in layers; a project layer gets the next free number when it is first named.
        static readonly List<string> names = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
        };

        int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int layer = names.IndexOf(layerName);
            if (layer >= 0) return layer;
            if (names.Count >= 32) return -1;
            names.Add(layerName);
            return names.Count - 1;
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < names.Count ? names[layer] : "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3,
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static float ambientIntensity { get; set; } = 1f;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public sealed class Display
    {
        public static Display[] displays { get; } = { new Display() };

        public static Display main => displays[0];

        public int systemWidth => Screen.width;
        public int systemHeight => Screen.height;
    }

    public static class SystemInfo
    {
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    public static class GUIUtility
    {
        // The clipboard of this program.
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static class Caching
    {
        public static bool ready => true;
    }

    public static class ScreenCapture
    {
        // Nothing is drawn, so the capture is a blank image of the screen's size, written (as the
        // engine does) to the persistent data folder when the name is not a full path.
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public sealed class Font : Object
    {
    }

    public struct LOD
    {
        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
        }

        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;
    }

    public sealed class LODGroup : Component
    {
        LOD[] lods = new LOD[0];

        public bool enabled { get; set; } = true;

        public LOD[] GetLODs() => (LOD[])lods.Clone();

        public void SetLODs(LOD[] lods) => this.lods = (LOD[])lods.Clone();
    }

    public class AssetBundle : Object
    {
        public Object LoadAsset(string name) => null;
        public T LoadAsset<T>(string name) where T : Object => null;
        public void Unload(bool unloadAllLoadedObjects) => Destroy(this);
    }
}
