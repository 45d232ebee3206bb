/*
 * Spawns the named prefab from Resources/Prefabs unless a persistent clone of it already exists,
 * then removes itself.
 */
using UnityEngine;

public class BPersistentGameObjectMaker : MonoBehaviour
{
  public string NameToCheck;

  private void Awake()
  {
    var instanceCount = 0;
    // Instantiate appends "(Clone)", so a NameToCheck of "Audio" matches an object named
    // "Audio(Clone)".
    var cloneName = NameToCheck + "(Clone)";
    foreach (var go in FindObjectsOfType<BPersistentGameObject>())
    {
      if (go.name == cloneName)
        ++instanceCount;
    }

    if (instanceCount == 0)
    {
      var g = Resources.Load<GameObject>("Prefabs/" + NameToCheck);
      Instantiate(g);
    }
    Destroy(gameObject);
  }
}
