// Stand-in for Unity's UnityEngine.GameObject: a named, tagged node that holds components and a Transform,
// active or inactive; activation wakes and enables its components as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroyOnLoad;
        internal bool isPrefabAsset;
        internal int sceneHandle;
        bool activeSelfValue = true;
        Transform transformValue;

        /// <summary>
        /// Any string can be assigned as a tag here, while Unity throws when the tag is not in the
        /// project's tag list.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here, while Unity accepts only layers 0 to 31 and logs an
        /// error for others.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool prefabAsset)
        {
            this.name = name;
            isPrefabAsset = prefabAsset || EngineHost.buildingPrefab;
            transformValue = new Transform();
            Attach(transformValue);
            if (!isPrefabAsset)
            {
                EngineHost.Register(this);
            }
        }

        public Transform transform
        {
            get { return transformValue; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfValue)
                {
                    return false;
                }
                Transform parent = transformValue.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        [Obsolete]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            if (!value && wasActive)
            {
                EngineHost.Deactivate(this);
            }
            activeSelfValue = value;
            if (value && activeInHierarchy)
            {
                EngineHost.Activate(this);
            }
        }

        /// <summary>
        /// This is a plain string comparison, so an undefined tag just gives false, while Unity
        /// reports an undefined tag as an error.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var f in a.GetType().GetFields())
                {
                    if (f.GetValue(a) is Type required && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(transformValue))
                {
                    return transformValue;
                }
                var replacement = (Transform)Activator.CreateInstance(componentType, true);
                replacement.TakeOver(transformValue);
                components[components.IndexOf(transformValue)] = replacement;
                transformValue.destroyed = true;
                transformValue = replacement;
                replacement.gameObject = this;
                return replacement;
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            Serializer.ApplyDefaults(component);
            Attach(component);
            if (!isPrefabAsset && !EngineHost.Loading && activeInHierarchy)
            {
                EngineHost.Wake(component);
            }
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children.ToArray())
            {
                CollectInChildren(child.gameObject, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentsInParent<T>().FirstOrDefault();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (Transform t = transformValue; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    found.AddRange(t.gameObject.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                EngineHost.SendMessageTo(c, methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (go.activeInHierarchy && go.name == path[path.Length - 1] && MatchesPath(go, path, name.StartsWith("/")))
                {
                    return go;
                }
            }
            return null;
        }

        static bool MatchesPath(GameObject go, string[] path, bool rooted)
        {
            Transform t = go.transform;
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.name != path[i])
                {
                    return false;
                }
            }
            return !rooted || t == null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        /// <summary>
        /// An undefined tag gives an empty array here, unlike Unity, which throws a UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineHost.LiveObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }
    }
}
