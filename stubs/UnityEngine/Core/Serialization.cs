// Stand-in for Unity's serializer: which fields are serialized, the defaults it gives them (strings "",
// arrays and lists empty, [Serializable] classes constructed), reading prefabs and assets from JSON, and the
// copy that Instantiate makes. Also the scene loader's filling of serialized references (SceneFill).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;
        [ThreadStatic] static GameObject prefabRoot;

        static readonly JsonSerializer json = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            Converters = { new ObjectRefConverter() },
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        });

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (!serialized.TryGetValue(type, out FieldInfo[] found))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && !IsCore(t); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(Fields).Where(f => !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType)));
                }
                serialized[type] = found = list.ToArray();
            }
            return found;
        }

        static bool IsCore(Type t)
        {
            return t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsElement(t.GetGenericArguments()[0]);
            }
            return IsElement(t);
        }

        static bool IsElement(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && (t.Namespace == "UnityEngine" || t.IsSerializable))
                || IsPlainClass(t);
        }

        static bool IsPlainClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        internal static void ApplyDefaults(object target, int depth = 0)
        {
            // Filling stops at depth 8, counting the target as depth 0, while Unity's serializer
            // allows nesting up to depth 10.
            if (depth > 7)
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (t == typeof(string))
                    {
                        value = "";
                    }
                    else if (t.IsArray)
                    {
                        value = Array.CreateInstance(t.GetElementType(), 0);
                    }
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        value = Activator.CreateInstance(t);
                    }
                    else if (IsPlainClass(t) && t.GetConstructor(Type.EmptyTypes) != null)
                    {
                        value = Activator.CreateInstance(t, true);
                    }
                    f.SetValue(target, value);
                }
                if (value != null && IsPlainClass(t))
                {
                    ApplyDefaults(value, depth + 1);
                }
            }
        }

        static readonly Dictionary<string, Type> typesFound = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            if (typesFound.TryGetValue(name, out Type found))
            {
                return found;
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name) ?? a.GetTypes().FirstOrDefault(x => x.Name == name);
                if (t != null)
                {
                    return typesFound[name] = t;
                }
            }
            throw new InvalidOperationException("No type named " + name);
        }

        internal static Object ReadFile(string file, string name)
        {
            JObject data = JObject.Parse(File.ReadAllText(file));
            if (data["components"] == null)
            {
                Type type = FindType((string)data["type"]);
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                Populate(asset, data);
                ApplyDefaults(asset);
                if (asset is ScriptableObject)
                {
                    EngineHost.SendMessageTo(asset, "OnEnable");
                }
                return asset;
            }
            bool outer = EngineHost.buildingPrefab;
            GameObject previousRoot = prefabRoot;
            EngineHost.buildingPrefab = true;
            try
            {
                var fields = new List<KeyValuePair<Component, JObject>>();
                GameObject root = BuildPrefabObject(data, null, fields);
                root.name = name;
                prefabRoot = root;
                foreach (var entry in fields)
                {
                    Populate(entry.Key, entry.Value);
                }
                return root;
            }
            finally
            {
                EngineHost.buildingPrefab = outer;
                prefabRoot = previousRoot;
            }
        }

        static GameObject BuildPrefabObject(JObject data, Transform parent, List<KeyValuePair<Component, JObject>> fields)
        {
            var go = new GameObject((string)data["name"] ?? "GameObject", true);
            go.tag = (string)data["tag"] ?? go.tag;
            go.transform.SetParent(parent, false);
            foreach (JObject c in data["components"] ?? new JArray())
            {
                Component component = go.AddComponent(FindType((string)c["type"]));
                fields.Add(new KeyValuePair<Component, JObject>(component, c));
            }
            foreach (JObject child in data["children"] ?? new JArray())
            {
                BuildPrefabObject(child, go.transform, fields);
            }
            if (data["active"] != null && !(bool)data["active"])
            {
                go.SetActive(false);
            }
            return go;
        }

        static void Populate(object target, JObject data)
        {
            foreach (JProperty p in data.Properties())
            {
                if (p.Name == "type" || (p.Name == "name" && target is Object))
                {
                    continue;
                }
                // Any instance field found by name is set, whether it is serialized or not, even a
                // private field without SerializeField or a NonSerialized one, while Unity fills
                // only serialized fields.
                FieldInfo f = FindField(target.GetType(), p.Name);
                if (f == null)
                {
                    // A JSON key with no matching field throws here, while Unity's loader silently
                    // drops data for fields a script no longer has.
                    throw new InvalidOperationException(target.GetType().Name + " has no field " + p.Name);
                }
                f.SetValue(target, p.Value.ToObject(f.FieldType, json));
            }
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Fields);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }

        // "path#Type" names one component of the object at path (a persistent call's target, say).
        static Object Resolve(string path, Type type)
        {
            int hash = path.IndexOf('#');
            if (hash >= 0)
            {
                type = FindType(path.Substring(hash + 1));
                path = path.Substring(0, hash);
            }
            // References are path strings rather than Unity's file IDs: "." is the prefab root,
            // "./a/b" is a descendant found with Transform.Find, and any other path is a Resources
            // path.
            if (path.StartsWith("."))
            {
                Transform t = path == "." ? prefabRoot.transform : prefabRoot.transform.Find(path.Substring(2));
                if (t == null)
                {
                    throw new InvalidOperationException("No object " + path + " in prefab " + prefabRoot.name);
                }
                return type == typeof(GameObject) ? t.gameObject : (Object)t.GetComponent(type);
            }
            return Resources.Load(path, type);
        }

        class ObjectRefConverter : JsonConverter
        {
            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return reader.TokenType == JsonToken.Null ? null : Resolve((string)reader.Value, objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        // Instantiate: a copy of the serialized state, references inside the copied hierarchy pointing at the copy.
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Action<Transform> place)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = null;
            EngineHost.BuildThenWake(() =>
            {
                bool wasBuildingPrefab = EngineHost.buildingPrefab;
                EngineHost.buildingPrefab = false;
                try
                {
                    clone = CloneTree(source, map);
                }
                finally
                {
                    EngineHost.buildingPrefab = wasBuildingPrefab;
                }
                clone.name = source.name + "(Clone)";
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component c && !(c is Transform && c.GetType() == typeof(Transform)))
                    {
                        CopyFields(c, pair.Value, map);
                    }
                }
                clone.transform.SetParent(parent, worldPositionStays);
                place?.Invoke(clone.transform);
            });
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            map[source] = go;
            go.tag = source.tag;
            go.layer = source.layer;
            foreach (Component c in source.components)
            {
                map[c] = c is Transform ? go.AddComponent(c.GetType()) : go.AddComponent(c.GetType());
            }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            if (!source.activeSelf)
            {
                go.SetActive(false);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == engine;
                if (IsCore(t))
                {
                    break;
                }
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || (!engineType && !SerializedFields(from.GetType()).Contains(f)))
                    {
                        continue;
                    }
                    if (CopyValue(f.GetValue(from), f.FieldType, map, out object value))
                    {
                        f.SetValue(to, value);
                    }
                }
            }
        }

        static bool CopyValue(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            // A null string, array, list or plain-class field is copied as null, while Unity's
            // copy would hold an empty string, an empty collection or a new instance, as
            // ApplyDefaults gives.
            if (value == null || value is string || type.IsPrimitive || type.IsEnum || (type.IsValueType && !type.IsGenericType))
            {
                return true;
            }
            if (value is Object o)
            {
                copy = map.TryGetValue(o, out Object mapped) ? mapped : o;
                return true;
            }
            if (value is Array array)
            {
                Array result = Array.CreateInstance(type.GetElementType() ?? typeof(object), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    CopyValue(array.GetValue(i), type.GetElementType(), map, out object element);
                    result.SetValue(element, i);
                }
                copy = result;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    CopyValue(element, type.GetGenericArguments()[0], map, out object e);
                    list.Add(e);
                }
                copy = list;
                return true;
            }
            if (IsPlainClass(value.GetType()))
            {
                copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                return true;
            }
            return false;
        }
    }

    /// <summary>The scene loader's filling of serialized references (see DESIGN.md): an engine component or
    /// GameObject gets a blank child named after the field, a project component the scene's one object of its type.</summary>
    internal static class SceneFill
    {
        /// <summary>
        /// Unity leaves an unassigned reference null when it loads a scene. Here a null field typed
        /// GameObject or a concrete component, and not marked HideInInspector, is usually given an
        /// object, and the components created for it are queued so that their own fields get filled
        /// too.
        /// </summary>
        internal static void Fill(List<GameObject> built)
        {
            var queue = new Queue<Component>(built.SelectMany(go => go.components));
            while (queue.Count > 0)
            {
                Component c = queue.Dequeue();
                foreach (FieldInfo f in Serializer.SerializedFields(c.GetType()))
                {
                    Type t = f.FieldType;
                    if (f.GetValue(c) != null || t.IsAbstract || f.IsDefined(typeof(HideInInspector), true)
                        || !(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
                    {
                        continue;
                    }
                    if (t == typeof(GameObject) || !IsProject(t))
                    {
                        var child = new GameObject(f.Name);
                        child.transform.SetParent(c.transform, false);
                        f.SetValue(c, t == typeof(GameObject) ? child : (object)child.AddComponent(t));
                        foreach (Component added in child.components)
                        {
                            queue.Enqueue(added);
                        }
                        continue;
                    }
                    Component existing = built.Concat(EngineHost.LiveObjects()).SelectMany(go => go.components)
                        .FirstOrDefault(o => !o.destroyed && o.GetType() == t);
                    if ((existing == null && IsSingleton(t)) || existing == c)
                    {
                        continue;
                    }
                    if (existing == null)
                    {
                        var go = new GameObject(t.Name);
                        built.Add(go);
                        EngineHost.PrepareSceneObject(go, t);
                        existing = go.AddComponent(t);
                        foreach (Component added in go.components)
                        {
                            queue.Enqueue(added);
                        }
                    }
                    f.SetValue(c, existing);
                }
            }
        }

        static bool IsProject(Type t)
        {
            return t.Assembly != typeof(Object).Assembly;
        }

        static bool IsSingleton(Type t)
        {
            for (; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition().Name.StartsWith("GameEngineSingleton"))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
