// Stand-in for Unity's Resources, ScriptableObject and TextAsset: assets and prefabs are read from JSON files
// under EngineHost.ResourcesPath (src/Resources). A prefab: {"name", "active", "tag", "components": [{"type",
// field: value ...}], "children": [...]}; an asset: {"type", field: value ...}. Missing art loads blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.ApplyDefaults(instance);
            EngineHost.SendMessageTo(instance, "Awake");
            EngineHost.SendMessageTo(instance, "OnEnable");
            return instance;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }

    public class TextAsset : Object
    {
        public string text = "";

        public byte[] bytes
        {
            // The bytes are the UTF-8 encoding of text, not the raw contents of a file as Unity
            // gives them.
            get { return System.Text.Encoding.UTF8.GetBytes(text); }
        }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly HashSet<string> blankTypes = new HashSet<string>
        {
            "Sprite", "Texture", "Texture2D", "RenderTexture", "AudioClip", "Material", "Font", "Mesh", "PhysicMaterial"
        };

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!cache.TryGetValue(path, out Object loaded))
            {
                string file = Path.Combine(EngineHost.ResourcesPath, path + ".json");
                if (File.Exists(file))
                {
                    loaded = Serializer.ReadFile(file, Path.GetFileName(path));
                }
                else if (blankTypes.Contains(systemTypeInstance.Name))
                {
                    // A missing file of one of these art types gives a blank object named after
                    // the path, and that object is cached, while Unity returns null.
                    Type blank = systemTypeInstance == typeof(Texture) ? typeof(Texture2D) : systemTypeInstance;
                    loaded = (Object)Activator.CreateInstance(blank, true);
                    loaded.name = Path.GetFileName(path);
                }
                if (loaded == null)
                {
                    return null;
                }
                cache[path] = loaded;
            }
            if (systemTypeInstance.IsInstanceOfType(loaded))
            {
                return loaded;
            }
            if (loaded is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                return go.GetComponent(systemTypeInstance);
            }
            return null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var request = new ResourceRequest();
            EngineHost.Post(() =>
            {
                request.asset = Load<T>(path);
                request.Finish();
            });
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            // Nothing is unloaded, because the cache keeps every asset, and the operation only
            // completes when posted work runs.
            EngineHost.Post(operation.Finish);
            return operation;
        }
    }
}
