// Stand-in for the game engine: data objects that are not part of a scene.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            data = System.Text.Encoding.UTF8.GetBytes(text ?? "");
        }

        public string text => System.Text.Encoding.UTF8.GetString(data);
        public byte[] bytes => (byte[])data.Clone();
    }
}
