/*
 * Extension that fills every pixel of a texture with one color, applies the change and returns the
 * same texture.
 */
using UnityEngine;

public static class Texture2DUtil
{
    public static Texture2D MakeTex(this Texture2D val, Color col)
    {
        Color[] pix = new Color[val.width * val.height];

        for (int i = 0; i < pix.Length; ++i)
        {
            pix[i] = col;
        }

        val.SetPixels(pix);
        val.Apply();
        return val;
    }
}
