/// <summary>
/// A tuning value picked at random between min and max each time it is read.
/// </summary>
[System.Serializable]
public class DesignRange
{
    public float min;
    public float max;

    /// <summary>
    /// A whole number from min to max, both included.
    /// </summary>
    public int intValue
    {
        get { return UnityEngine.Random.Range((int)min, (int)max + 1); }
    }

    public float floatValue
    {
        get { return UnityEngine.Random.Range(min, max); }
    }
}
