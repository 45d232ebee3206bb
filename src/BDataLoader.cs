/*
 * Defines a component whose Awake hook runs no code at all.
 */
using UnityEngine;

public class BDataLoader : MonoBehaviour
{
    private void Awake()
    {
       
    }

    
}
