// Stand-in for 2D Toolkit's runtime sprite collections (tk2dSpriteCollectionData, tk2dSpriteCollectionSize, tk2dRuntime.SpriteCollectionGenerator).
using System;
using UnityEngine;

public class tk2dSpriteCollectionSize
{
}

public class tk2dSpriteCollectionData
{
    public Texture2D texture;
    public string[] spriteNames = new string[0];

    public string GetSpriteName(int spriteId)
    {
        if (spriteId < 0 || spriteId >= spriteNames.Length)
        {
            throw new ArgumentOutOfRangeException("spriteId", "No sprite " + spriteId + " in the collection");
        }
        return spriteNames[spriteId];
    }
}

namespace tk2dRuntime
{
    public static class SpriteCollectionGenerator
    {
        private static int _created;

        // One sprite covering the region of the texture.
        public static tk2dSpriteCollectionData CreateFromTexture(Texture2D texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
        {
            _created++;
            tk2dSpriteCollectionData data = new tk2dSpriteCollectionData();
            data.texture = texture;
            data.spriteNames = new[] { "runtime" + _created + "_" + (int)region.width + "x" + (int)region.height };
            return data;
        }
    }
}
