// Stand-in for 2D Toolkit's tk2dCamera: only the zoom factor the scripts read and set (default 1). It changes no view.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    [SerializeField] private float _zoomFactor = 1f;

    public float ZoomFactor
    {
        get { return _zoomFactor; }
        set { _zoomFactor = value; }
    }
}
