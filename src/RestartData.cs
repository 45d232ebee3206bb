/*
 * Holds a restart action and the chef used last, as two public fields with no behavior.
 */
using UnityEngine;

public class RestartData : MonoBehaviour
{
    public RestartAction RestartAction;
    public ChefName LastUsedChef;
}
