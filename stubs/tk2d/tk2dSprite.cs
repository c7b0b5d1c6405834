// Stand-in for 2D Toolkit (tk2d): sprite collections, sprites (tk2dSprite, tk2dClippedSprite), attach points,
// tk2dCamera and tk2dSystem. Nothing is drawn: a sprite keeps its collection, sprite name, size, scale and colour.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public string assetName = "";
    public string[] spriteNames = new string[0];    // empty: the collection accepts any name
}

public class tk2dBaseSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection;
    public string spriteName = "";
    public Vector2 size = new Vector2(64, 64);       // pixels at scale 1
    public Vector3 scale = Vector3.one;              // a negative x mirrors
    public Color color = Color.white;                // color.a is the fade

    public tk2dSpriteDefinition CurrentSprite => new tk2dSpriteDefinition { name = spriteName };

    public tk2dSpriteDefinition GetCurrentSpriteDef() => CurrentSprite;

    public Bounds GetBounds() =>
        new Bounds(Vector3.zero, new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0));

    public bool SetSprite(string newSpriteName) => SetSprite(Collection, newSpriteName);

    public bool SetSprite(tk2dSpriteCollectionData newCollection, string newSpriteName)
    {
        string[] names = newCollection != null ? newCollection.spriteNames : null;
        if (names != null && names.Length > 0 && Array.IndexOf(names, newSpriteName) < 0)
            return false;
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

/// Places the transforms in attachPoints at their authored local position scaled by the sprite's scale
/// (so they follow a mirrored or resized sprite); tk2d takes the point from the current frame.
public class tk2dSpriteAttachPoint : MonoBehaviour
{
    public List<Transform> attachPoints = new List<Transform>();
    private Vector3[] _authored;

    void LateUpdate()
    {
        forceUpdate();
    }

    public void forceUpdate()
    {
        if (attachPoints == null)
            return;
        if (_authored == null || _authored.Length != attachPoints.Count)
        {
            _authored = new Vector3[attachPoints.Count];
            for (int i = 0; i < _authored.Length; i++)
                _authored[i] = attachPoints[i] != null ? attachPoints[i].localPosition : Vector3.zero;
        }
        tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
        Vector3 s = sprite != null ? sprite.scale : Vector3.one;
        for (int i = 0; i < _authored.Length; i++)
        {
            if (attachPoints[i] != null)
                attachPoints[i].localPosition = new Vector3(_authored[i].x * s.x, _authored[i].y * s.y, _authored[i].z);
        }
    }
}

public class tk2dCamera : MonoBehaviour
{
    public Rect ScreenExtents => new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
}

public static class tk2dSystem
{
    /// The prefab at Resources/<name> and its component of type T (T may also be GameObject); null if missing.
    public static T LoadResourceByName<T>(string name) where T : UnityEngine.Object
    {
        GameObject go = Resources.Load(name) as GameObject;
        if (go == null)
            return null;
        return go as T ?? go.GetComponent<T>();
    }
}
