// Stand-in for UnityEngine.Resources: reads "<path>.txt" under Engine.ResourcesPath. A text asset
// is the file's text; a component type (a tk2d sprite collection) is built from that text.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(Engine.ResourcesPath, path + ".txt");
            if (!File.Exists(file))
                return null;
            return MakeAsset(type, Path.GetFileName(path), File.ReadAllText(file));
        }

        public static void UnloadUnusedAssets()
        {
        }

        internal static Object MakeAsset(Type type, string name, string text)
        {
            if (type == null || type == typeof(TextAsset) || type == typeof(Object))
                return new TextAsset(name, text);
            if (!typeof(Component).IsAssignableFrom(type))
                return null;
            GameObject go = new GameObject(name, true);
            Component c = go.AddComponent(type);
            ITextAsset loaded = c as ITextAsset;
            if (loaded != null)
                loaded.LoadText(name, text);
            return c;
        }
    }
}
