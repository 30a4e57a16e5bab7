// Stands in for the community TextureScale helper: Bilinear resizes a Texture2D's pixels in place.
using UnityEngine;

public static class TextureScale
{
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        Color[] src = tex.GetPixels();
        int w = tex.width, h = tex.height;
        Color[] dst = new Color[newWidth * newHeight];
        for (int y = 0; y < newHeight; y++)
        {
            float sy = Edge((y + 0.5f) * h / newHeight - 0.5f, h);
            int y0 = (int)sy, y1 = System.Math.Min(y0 + 1, h - 1);
            float fy = sy - y0;
            for (int x = 0; x < newWidth; x++)
            {
                float sx = Edge((x + 0.5f) * w / newWidth - 0.5f, w);
                int x0 = (int)sx, x1 = System.Math.Min(x0 + 1, w - 1);
                float fx = sx - x0;
                Color bottom = Mix(src[y0 * w + x0], src[y0 * w + x1], fx);
                Color top = Mix(src[y1 * w + x0], src[y1 * w + x1], fx);
                dst[y * newWidth + x] = Mix(bottom, top, fy);
            }
        }
        tex.Resize(newWidth, newHeight);
        tex.SetPixels(dst);
        tex.Apply();
    }

    static float Edge(float v, int size) { return v < 0 ? 0 : v > size - 1 ? size - 1 : v; }

    static Color Mix(Color a, Color b, float t)
    {
        return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
}
