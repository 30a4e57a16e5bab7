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
            float sy = Mathf.Clamp((y + 0.5f) * h / newHeight - 0.5f, 0, h - 1);
            int y0 = (int)sy, y1 = System.Math.Min(y0 + 1, h - 1);
            float fy = sy - y0;
            for (int x = 0; x < newWidth; x++)
            {
                float sx = Mathf.Clamp((x + 0.5f) * w / newWidth - 0.5f, 0, w - 1);
                int x0 = (int)sx, x1 = System.Math.Min(x0 + 1, w - 1);
                float fx = sx - x0;
                Color bottom = Color.Lerp(src[y0 * w + x0], src[y0 * w + x1], fx);
                Color top = Color.Lerp(src[y1 * w + x0], src[y1 * w + x1], fx);
                dst[y * newWidth + x] = Color.Lerp(bottom, top, fy);
            }
        }
        tex.Resize(newWidth, newHeight);
        tex.SetPixels(dst);
        tex.Apply();
    }
}
