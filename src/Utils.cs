/*
 * Helpers for rounding a 3D position to whole-number 2D coordinates and for finding a sprite by
 * name under a Resources path, returning null when none matches.
 */
using UnityEngine;

public static class Utils {
    public static Vector2 Round (this Vector3 v) {
        // RoundToInt rounds halves to the even number, so 2.5 gives 2.
        int x = Mathf.RoundToInt(v.x);
        int y = Mathf.RoundToInt(v.y);
        return new Vector2(x, y);
    }

    public static Sprite ResourcesLoadSprite(string contentName, string itemName) {      
        Sprite[] content = Resources.LoadAll<Sprite>(contentName);
        for (int i = 0; i < content.Length; i++)
        {
            if (content[i].name == itemName)
                return content[i];
        }
        return null;
    }
}
