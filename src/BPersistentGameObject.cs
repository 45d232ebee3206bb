/*
 * Keeps the first object of a given name alive across scene loads; a later copy with the same name
 * counts two in Awake and destroys itself in Start.
 */
using UnityEngine;

public class BPersistentGameObject : MonoBehaviour
{
  bool isPrimary;

  void Awake()
  {
    var numDuplicates = 0;
    foreach (var go in FindObjectsOfType<BPersistentGameObject>())
    {
      if (go.name == gameObject.name)
        ++numDuplicates;
    }
    if (numDuplicates == 1)
    {
      isPrimary = true;
      DontDestroyOnLoad(gameObject);
    }
  }

  void Start()
  {
    if (!isPrimary)
    {
      Destroy(gameObject);
    }
  }
}
