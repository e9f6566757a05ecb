using UnityEngine;

public static class GameEngineTextureScale
{
	/// <summary>
	/// Resizes tex to w x h in place, each new pixel blended from the four nearest source pixels.
	/// </summary>
	public static void Bilinear(Texture2D tex, int w, int h)
	{
		Color[] source = tex.GetPixels();
		int sourceWidth = tex.width;
		int sourceHeight = tex.height;
		Color[] target = new Color[w * h];

		// Maps the first and last target pixels onto the first and last source pixels.
		float ratioX = w > 1 ? (float)(sourceWidth - 1) / (w - 1) : 0;
		float ratioY = h > 1 ? (float)(sourceHeight - 1) / (h - 1) : 0;

		for (int y = 0; y < h; y++)
		{
			float fy = y * ratioY;
			int y0 = (int)fy;
			int y1 = Mathf.Min(y0 + 1, sourceHeight - 1);
			float ty = fy - y0;

			for (int x = 0; x < w; x++)
			{
				float fx = x * ratioX;
				int x0 = (int)fx;
				int x1 = Mathf.Min(x0 + 1, sourceWidth - 1);
				float tx = fx - x0;

				Color bottom = Color.Lerp(source[y0 * sourceWidth + x0], source[y0 * sourceWidth + x1], tx);
				Color top = Color.Lerp(source[y1 * sourceWidth + x0], source[y1 * sourceWidth + x1], tx);
				target[y * w + x] = Color.Lerp(bottom, top, ty);
			}
		}

		tex.Resize(w, h);
		tex.SetPixels(target);
		tex.Apply();
	}
}
