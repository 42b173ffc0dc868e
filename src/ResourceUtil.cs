/*
 * Caches sprites and materials loaded from Resources by path, so each path is loaded at most once.
 * A failed load stores null under its key, and later calls return that null without loading again.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ResourceUtil
{

    private static Dictionary<string, Sprite> spriteDict = new Dictionary<string, Sprite>();

    public static Sprite getSprite(string key)
    {
        if (spriteDict.ContainsKey(key))
        {
            return spriteDict[key];
        }
        else
        {
            spriteDict.Add(key, Resources.Load(key, typeof(Sprite)) as Sprite);
            return spriteDict[key];
        }
    }

    private static Dictionary<string, Material> materialDict = new Dictionary<string, Material>();

    public static Material getMaterial(string key)
    {
        if (materialDict.ContainsKey(key))
        {
            return materialDict[key];
        }
        else
        {
            materialDict.Add(key, Resources.Load(key, typeof(Material)) as Material);
            return materialDict[key];
        }
    }
}
