/*
 * Lazily provides one shared instance per component type T through Instance. The lookup tries, in
 * order, an active object of type T, a scene object named after the type or its "(Clone)", a
 * Resources prefab when the class carries PrefabAttribute, and finally a new empty GameObject,
 * adding T if it is missing. Instances persist across scene loads unless the class carries
 * SceneLoadShouldDestroyInstance. After the application quit event, the getter returns null
 * instead of creating new objects.
 */
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Names the Resources prefab that the singleton getter loads. With no name given, the type's own
/// name is used.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class PrefabAttribute : Attribute
{
    private string _name;

    public PrefabAttribute()
    {
        _name = string.Empty;
    }
    public PrefabAttribute(string name)
    {
        _name = name;
    }

    public string Name
    {
        get { return _name; }
    }
}

/// <summary>
/// A marker that keeps the singleton out of DontDestroyOnLoad, so it is destroyed along with its
/// scene.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class SceneLoadShouldDestroyInstance : Attribute
{
    public SceneLoadShouldDestroyInstance()
    {
    }
}

public abstract class GameEngineSingleton<T> : MonoBehaviour where T : GameEngineSingleton<T>
{
    /// <summary>
    /// Static fields belong to each closed type GameEngineSingleton&lt;T&gt;, so every singleton
    /// type has its own instance and its own quit flag.
    /// </summary>
    private static bool quitting = false;
    private static T _instance;

    protected GameEngineSingleton() { }

    public static bool IsAwake
    {
        get { return _instance != null; }
    }
    
    void OnApplicationQuit()
    {
        quitting = true;
    }

  
    /// <summary>
    /// Reading Instance is enough to force creation, for example at startup.
    /// </summary>
    public static void Initialize()
    {
        //GetInstance necessary to instantiate
        var Temp = Instance;
    }

    public void DummyWarning()
    {
    }

    public static bool Instantiated()
    {
        return _instance != null ? true : false;
    }

    public static T Instance

    {
        get
        {           
            var type = typeof(T);

            if (_instance == null)
            {
                if (quitting)
                {           
                	Debug.LogWarning("GameEngineSingleton: requested Instance while terminating " + type);
                    return null;
                }

                _instance = (T)FindObjectOfType(type);

                if (_instance == null)
                {
                    string name = type.ToString();
                    
                    GameObject found = GameObject.Find(name);
                    if(found == null)
                    {
                        found = GameObject.Find(name + "(Clone)");
                    }
                    
                    if (found == null)
                    {
                        bool prefabAttributeDefined = GameEngineSingleton<T>.IsPrefabAttributeDefined(type);

                        if (prefabAttributeDefined)
                        {
                            var prefabName = GameEngineSingleton<T>.GetPrefabAttributeName(type);
                            // A missing prefab makes Instantiate throw. The exception is swallowed
                            // and found stays null, so the code falls back to a new empty
                            // GameObject.
                            try
                            {
                                if (prefabName != string.Empty)
                                {
                                    found = (GameObject)Instantiate(Resources.Load(prefabName, typeof(GameObject)), Vector3.zero, Quaternion.identity);
                                }
                                else
                                {
                                     found = (GameObject)Instantiate(Resources.Load(name, typeof(GameObject)), Vector3.zero, Quaternion.identity);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }


                    if (found == null)
                    {
                        found = new GameObject();
                        found.name = name;
                    }

                    // A found object may lack T, in which case T is added to it.
                    _instance = found.GetComponent<T>();

                    if (_instance == null)
                    {
                        _instance = found.AddComponent<T>();
                    }
                }

                else
                {
                    // Only an instance found through FindObjectOfType is checked for duplicates.
                    // More than one throws, with _instance already set to the first one found.
                    int count = FindObjectsOfType(type).Length;

                    if (count > 1)
                    {
                        Debug.LogError("Singleton: there are " + count + " of " + type.Name);
                        throw new Exception("Too many (" + count + ") prefab singletons of type: " + type.Name);
                    }
                }

                // Applies to every newly resolved instance, including objects that were already in
                // the scene.
                if (!GameEngineSingleton<T>.IsSceneLoadShouldDestroyInstanceAttributeDefined(type))
                {
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }
                     
            return _instance;
        }
    }

    private static bool IsSceneLoadShouldDestroyInstanceAttributeDefined(System.Type type)
    {
        return Attribute.IsDefined(type, typeof(SceneLoadShouldDestroyInstance));
    }

private static bool IsPrefabAttributeDefined(System.Type type)
    {
        return Attribute.IsDefined(type, typeof(PrefabAttribute));
    }

    private static string GetPrefabAttributeName(System.Type type)
    {
        var attr = (PrefabAttribute)PrefabAttribute.GetCustomAttribute(type, typeof(PrefabAttribute));
        if (attr != null)
        {
            return attr.Name;
        }

        return string.Empty;
    }

}
