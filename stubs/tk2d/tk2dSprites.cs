// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dClippedSprite) and sprite animator.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField]
    private string _spriteName = string.Empty;

    [SerializeField]
    private tk2dSpriteCollectionData _collection;

    public Color color = Color.white;

    // The collection of the last SetSprite(collection, id) call; null while named sprites are used.
    public tk2dSpriteCollectionData Collection
    {
        get { return _collection; }
    }

    // Host-side: the name of the sprite shown now.
    public string CurrentSpriteName
    {
        get { return _spriteName; }
    }

    public void SetSprite(string spriteName)
    {
        _spriteName = spriteName ?? string.Empty;
    }

    public void SetSprite(tk2dSpriteCollectionData collection, int spriteId)
    {
        _collection = collection;
        _spriteName = collection.GetSpriteName(spriteId);
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    // Top-right corner of the visible part, in 0..1 of the sprite.
    public Vector2 clipTopRight = new Vector2(1, 1);
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    // The placeholder animation is not drawn, so stopping it changes nothing seen.
    public void Stop()
    {
    }
}
