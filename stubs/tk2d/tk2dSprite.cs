// Stand-in for 2D Toolkit (tk2d): sprites keep the sprite id or name last set, a colour and a sorting order; the camera
// keeps a zoom factor. No sprite collection is loaded and nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] private Color _color = Color.white;
    [SerializeField] private int _spriteId;
    [SerializeField] private int _sortingOrder;

    // The sprite name last set by SetSprite(string); null after SetSprite(int). Shown by the start's `look` command.
    internal string spriteName;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public int SortingOrder
    {
        get { return _sortingOrder; }
        set { _sortingOrder = value; }
    }

    // With no sprite collection a name does not map to an id, so SetSprite(string) leaves spriteId as it was.
    public int spriteId
    {
        get { return _spriteId; }
    }

    public void SetSprite(int newSpriteId)
    {
        _spriteId = newSpriteId;
        spriteName = null;
    }

    public bool SetSprite(string spriteName)
    {
        this.spriteName = spriteName;
        return true;
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}
