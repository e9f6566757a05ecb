/*
 * Destroys its own GameObject as soon as the component wakes.
 */
using UnityEngine;

public class GameEngineDestroyOnAwake : MonoBehaviour
{

  public void Awake() {
    Destroy(gameObject);
  }

}
