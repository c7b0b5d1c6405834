// Stand-in for 2D Toolkit (tk2d): sprite collections, sprites (tk2dSprite, tk2dClippedSprite), attach points,
// tk2dCamera and tk2dSystem. Nothing is drawn: a sprite keeps its collection, sprite name, size, scale and colour.
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

// The collections here do not list their sprites, so a collection takes any sprite name.
public class tk2dSpriteCollectionData : MonoBehaviour
{
    public string assetName = "";
}

public class tk2dBaseSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection;
    public string spriteName = "";
    public Vector2 size = new Vector2(64, 64);       // pixels at scale 1
    public Vector3 scale = Vector3.one;              // a negative x mirrors
    public Color color = new Color(1, 1, 1);         // color.a is the fade

    public tk2dSpriteDefinition CurrentSprite => new tk2dSpriteDefinition { name = spriteName };

    public tk2dSpriteDefinition GetCurrentSpriteDef() => CurrentSprite;

    public Bounds GetBounds() =>
        new Bounds(Vector3.zero, new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0));

    public bool SetSprite(string newSpriteName) => SetSprite(Collection, newSpriteName);

    public bool SetSprite(tk2dSpriteCollectionData newCollection, string newSpriteName)
    {
        Collection = newCollection;
        spriteName = newSpriteName;
        return true;
    }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite
{
    public Rect ClipRect = new Rect(0, 0, 1, 1);     // the visible part, as fractions of the sprite
}

/// tk2d moves the attach point transforms to the points of the current sprite frame. No prefab here has
/// attach points (the sprites carry no point data), so there is nothing to move.
// Keeps its attach points (child transforms) placed for the sprite's current scale, so they follow a mirror.
public class tk2dSpriteAttachPoint : MonoBehaviour
{
    public Transform[] attachPoints = new Transform[0];
    Vector3[] _authored;

    void LateUpdate()
    {
        forceUpdate();
    }

    public void forceUpdate()
    {
        if (_authored == null)
        {
            _authored = new Vector3[attachPoints.Length];
            for (int i = 0; i < _authored.Length; i++)
                _authored[i] = attachPoints[i].localPosition;
        }
        Vector3 s = GetComponent<tk2dBaseSprite>().scale;
        for (int i = 0; i < _authored.Length; i++)
            attachPoints[i].localPosition = new Vector3(_authored[i].x * s.x, _authored[i].y * s.y, _authored[i].z);
    }
}

public class tk2dCamera : MonoBehaviour
{
    public Rect ScreenExtents => new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
}

public static class tk2dSystem
{
    /// The component of type T of the prefab at Resources/<name>; null if there is no such prefab.
    public static T LoadResourceByName<T>(string name) where T : UnityEngine.Object
    {
        GameObject go = Resources.Load(name) as GameObject;
        return go != null ? go.GetComponent<T>() : null;
    }
}
