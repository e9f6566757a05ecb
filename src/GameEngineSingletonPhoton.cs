using UnityEngine;  
using System;
using System.Reflection;  // We use Reflection to find a class name from a generic parameter.

//
// GameEngineSingletonPhoton - base class for GameEngine "singleton" Photon behaviours. <T> is the singleton type.
//
// Usage: 
// class DerivedSingleton : GameEngineSingletonPhoton<DerivedSingleton> { ... your class implementation ... }
//
// The singleton attempts to load a prefab to initialise itself if the singleton isn't already present
// in the scene.  
//
// There are two ways for the prefab to have the right name: 
// - If a PrefabAttribute is present on the type, the Name parameter of PrefabAttribute is used for the prefab name.
// - otherwise the Name of the singleton class is used for the prefab name.
// In both cases the prefab 'name' parameter is relative to the 'root' Resources folder.
//
public abstract class GameEngineSingletonPhoton<T> : Photon.MonoBehaviour where T : Photon.MonoBehaviour
{
	/// <summary>
	/// Set once by OnApplicationQuit and never cleared, so Instance returns null from then on
	/// instead of building a new object during shutdown.
	/// </summary>
	private static bool quitting = false;
	private static T _instance;


    public static bool IsAwake
    {
        get
        {
            return _instance != null;
        }
    }

    protected GameEngineSingletonPhoton()
    {
    }
    void OnApplicationQuit()
    {
        quitting = true;
    }

    public static void Initialize()
    {
        // The getter has side effects (find, load or create), so reading it into an unused local
        // is enough to make sure the instance exists.
        var dummy = Instance;
    }

    // Note: Use this with any logging command to see the file:line location from the log not this file.
    public void DummyWarning() { }

    public static bool Instantiated()
    {
        if( _instance == null)
        {
            return false;
        }
        return true;
    }

    public static T Instance
    {
        get
        {
            // Used both for the scene search and, through ToString, as the object and prefab name;
            // for a namespaced type that name includes the namespace.
            var type = typeof(T);
            if (_instance == null)
            {
                if (quitting)
                {
                    Debug.LogWarning("GameEngineSingletonPhoton: requested Instance while terminating " + type);
                    return null;
                }
                     
                // FindObjectOfType works on inactive game objects.
                _instance = (T)FindObjectOfType(type);

                if ( _instance == null)
                {
					// The "(Clone)" lookup below matches the name Unity gives to an object
					// instantiated from a prefab with this name.
					string prefabName = type.ToString();

                    GameObject findGameObject = GameObject.Find(prefabName);
                    if (findGameObject == null)
                    {
                        findGameObject = GameObject.Find(prefabName + "(Clone)");
                    }

                    if (findGameObject == null)
                    {
                        // A prefab is loaded only when the type carries PrefabAttribute; without
                        // it the code goes straight to creating an empty object.
                        bool isDefined = IsPrefabAttributeDefined(type);

                        if ( isDefined)
                        {
                            string prefabAttributeName = GetPrefabAttributeName(type);
                            try{
                                // An attribute with an empty Name falls back to the type name.
                                if( prefabAttributeName != string.Empty)
                                {
                                    findGameObject = (GameObject)Instantiate(Resources.Load(prefabAttributeName, typeof(GameObject)), Vector3.zero, Quaternion.identity);
                                }
                                else
                                {
                                    findGameObject = (GameObject)Instantiate(Resources.Load(prefabName, typeof(GameObject)), Vector3.zero, Quaternion.identity);
                                }
                            }
                            catch(Exception)
                            {
                                // Silently consume because not finding a prefab is OKish. We create one.
                            }
                        }
                    }
					
                    // Reached when the prefab load failed, the attribute was absent, or no named
                    // object was found.
                    if( findGameObject == null)
					{
	                    findGameObject = new GameObject();
	                    findGameObject.name = prefabName;
	                }

                    // The found or loaded object may lack the component, so it is added as needed.
                    _instance = findGameObject.GetComponent<T>();
                    if (_instance == null)
                        _instance = findGameObject.AddComponent<T>();
                }
                else
                {
                    // Only checked when the first search already found one, so duplicates show up
                    // just on the first access; it throws rather than picking one.
                    int numInstances = FindObjectsOfType(type).Length;
                    if( numInstances > 1)
                    {
                        Debug.LogError("GameEngineSingletonPhoton: there are " + numInstances.ToString() + " of " + typeof(T).Name);    
                        throw new Exception("GameEngineSingletonPhoton:Too many ("+ numInstances.ToString()+") prefab singletons of type: " + typeof(T).Name );
                    }
                }

                // The persist step runs on every path that sets _instance, including one found
                // already in the scene.
                if (!IsSceneLoadShouldDestroyInstanceAttributeDefined(type))
                {
                    DontDestroyOnLoad( _instance.gameObject);
                }
            }

			
            return _instance;
        }
    }

    static bool IsSceneLoadShouldDestroyInstanceAttributeDefined(Type type)
    {
        return Attribute.IsDefined(type, typeof(SceneLoadShouldDestroyInstance));
    }
    static bool IsPrefabAttributeDefined(Type type)
    {
        return Attribute.IsDefined(type, typeof(PrefabAttribute));
    }
    static string GetPrefabAttributeName(Type type)
    {
        PrefabAttribute att = (PrefabAttribute)Attribute.GetCustomAttribute(type, typeof(PrefabAttribute));
        if( att != null)
        {
            return att.Name;
        }
        return string.Empty;
    }
}
