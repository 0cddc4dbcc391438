/*
 * Makes new textures, or rewrites an existing one, from pixel arrays read with GetPixels and
 * written back with SetPixels. Each method reads the whole source into a flat array indexed as row
 * * width + column and computes destination indices from that layout. Only AutoCrop calls another
 * method here: it finds the content bounds, then hands them to Crop. No method calls Apply, so
 * callers must call it before the GPU sees the new pixels.
 */
using System;
using UnityEngine;

public class Texture2Dx {
	public static Texture2D Resize(Texture2D texture, int newWidth, int newHeight) {
		Texture2D newTexture= new Texture2D(newWidth, newHeight);
		// Source pixels per destination pixel on each axis; for example, a 4-wide source resized
		// to 8 gives 0.5.
		Vector2 pixelSize= new Vector2((float)texture.width/newWidth, (float)texture.height/newHeight);
		Vector2 t= new Vector2(0,0);
		Vector2 invT= new Vector2(0,0);
		Vector2 one= new Vector2(1,1);
		int xbelow, xabove, ybelow, yabove;
		Color mm= new Color();
		Color mp= new Color();
		Color pm= new Color();
		Color pp= new Color();
		float r, g, b, a;
		Color[] srcPixels= texture.GetPixels();
		Color[] dstPixels= newTexture.GetPixels();
		for (int y = 0; y < newHeight; y++) {
			for (int x = 0; x < newWidth; x++) {
				// Floors the source position to its lower column and row. With pixelSize.x 0.5 and
				// x = 3, the position is 1.5, so xbelow is 1 and xabove is 2.
				xbelow= (int)Mathf.Floor(x*pixelSize.x);
				yabove= (int)Mathf.Floor(y*pixelSize.y);
				xabove= xbelow + 1;
				// At the last source column or row there is no neighbour, so both samples read the
				// same pixel and the blend reduces to that pixel.
				if (xabove >= texture.width) {
					xabove= xbelow;
				}
				ybelow= yabove + 1;
				if (ybelow >= texture.height) {
					ybelow= yabove;
				}
				// The fractional part of the source position, in 0..1, gives the blend weights; in
				// the example above t.x is 0.5, so columns 1 and 2 count equally.
				t= new Vector2(x * pixelSize.x - xbelow, y * pixelSize.y - yabove);
				invT= one - t;
				
				// bilinear interpolate
				mm= srcPixels[yabove * texture.width + xbelow];
				mp= srcPixels[yabove * texture.width + xabove];
				pm= srcPixels[ybelow * texture.width + xbelow];
				pp= srcPixels[ybelow * texture.width + xabove];

				// Each corner is weighted by the product of its two axis weights, so the four
				// weights always add up to 1.
				b= (invT.x * mm.b + t.x * mp.b) * invT.y + (invT.x * pm.b + t.x * pp.b) * t.y;
				g= (invT.x * mm.g + t.x * mp.g) * invT.y + (invT.x * pm.g + t.x * pp.g) * t.y;
				r= (invT.x * mm.r + t.x * mp.r) * invT.y + (invT.x * pm.r + t.x * pp.r) * t.y;
				a= (invT.x * mm.a + t.x * mp.a) * invT.y + (invT.x * pm.a + t.x * pp.a) * t.y;
	
				dstPixels[y * newTexture.width + x]= new Color(r, g, b, a);
			}
		}					
		
		// set pixels
		newTexture.SetPixels(dstPixels);
		
		return newTexture;
	}

	public static Texture2D Tile(Texture2D texture, int horizontalTiles, int verticalTiles) {
		// The result is the source size multiplied by the tile counts on each axis.
		Texture2D newTexture= new Texture2D(texture.width * horizontalTiles, texture.height * verticalTiles);
		Color[] pixels= texture.GetPixels();
		for (int tx = 0; tx < horizontalTiles; tx++) {
			for (int ty = 0; ty < verticalTiles; ty++) {
				// Writes the full source block at the tile's corner, so the tiles form a grid with
				// no gap or overlap.
				newTexture.SetPixels(tx*texture.width, ty*texture.height, texture.width, texture.height, pixels);
			}
		}
		return newTexture;
	}
	
	public static Texture2D Crop(Texture2D texture, int x, int y, int width, int height) {
		Texture2D newTexture= new Texture2D(width, height);
		// Copies the width by height block whose corner is at x, y in source pixel coordinates.
		newTexture.SetPixels(texture.GetPixels(x, y, width, height));
		return newTexture;
	}
	
	/// <summary>
	/// Mathf.Approximately allows only a very small difference per channel, so a pixel matches the
	/// border only when its colour is nearly the same.
	/// </summary>
	private static bool AreColorsApproximatelyEqual(Color a, Color b) {
		return (Mathf.Approximately(a.r,b.r) &&
				Mathf.Approximately(a.g,b.g) &&
				Mathf.Approximately(a.b,b.b) &&
				Mathf.Approximately(a.a,b.a));
	}
	
	public static Texture2D AutoCrop(Texture2D texture, Color borderColor) {
		Color[] pixels= texture.GetPixels();
		int w= texture.width;
		int h= texture.height;
		int left= -1, right= -1, top= -1, bottom= -1;
		
		// The outer loop stops once a column holds any pixel that is not border-coloured. That
		// column becomes left.
		for (int x= 0, y= 0; (left == -1) && (x < w); x++) {
			for (y= 0; y < h; y++) {
				if (!AreColorsApproximatelyEqual(pixels[y*w + x],borderColor)) {
					left= x;
				}
			}
		}
		// Scans the same way, from the last column back toward the first.
		for (int x= w-1, y= 0; (right == -1) && (x >= 0); x--) {
			for (y= 0; y < h; y++) {
				if (!AreColorsApproximatelyEqual(pixels[y*w + x],borderColor)) {
					right= x;
				}
			}
		}
		// Scans rows from row 0 upward. The first row with content becomes top, which is also the
		// crop's y origin.
		for (int y= 0, x= 0; (top == -1) && (y < h); y++) {
			for (x= 0; x < w; x++) {
				if (!AreColorsApproximatelyEqual(pixels[y*w + x],borderColor)) {
					top= y;
				}
			}
		}
		for (int y= h-1, x= 0; (bottom == -1) && (y >= 0); y--) {
			for (x= 0; x < w; x++) {
				if (!AreColorsApproximatelyEqual(pixels[y*w + x],borderColor)) {
					bottom= y;
				}
			}
		}
		
		// left and top give the crop's corner; the bounds are content pixels, so each size counts
		// both of its bounds.
		return Crop(texture, left, top, right - left + 1, bottom - top + 1);
	}
	
	public static Texture2D FlipHorizontally(Texture2D texture) {
		Color[] srcPixels= texture.GetPixels();
		Color[] dstPixels= new Color[srcPixels.Length];
		int texWidth= texture.width;
		int texHeight= texture.height;
		for (int y= 0; y < texHeight; y++) {
			for (int x= 0; x < texWidth; x++) {
				// Mirrors each row's columns; with width 4, column 0 goes to 3 and column 1 goes
				// to 2.
				dstPixels[y * texWidth + (texWidth - x - 1)]= srcPixels[y * texWidth + x];
			}
		}
		Texture2D newTexture= new Texture2D(texWidth, texHeight);
		newTexture.SetPixels(dstPixels);
		return newTexture;
	}
	
	public static Texture2D FlipVertically(Texture2D texture) {
		Color[] srcPixels= texture.GetPixels();
		Color[] dstPixels= new Color[srcPixels.Length];
		int texWidth= texture.width;
		int texHeight= texture.height;
		for (int y= 0; y < texHeight; y++) {
			for (int x= 0; x < texWidth; x++) {
				// Mirrors whole rows; with height 4, row 0 goes to 3.
				dstPixels[(texHeight - y - 1) * texWidth + x]= srcPixels[y * texWidth + x];
			}
		}
		Texture2D newTexture= new Texture2D(texWidth, texHeight);
		newTexture.SetPixels(dstPixels);
		return newTexture;
	}
	
	public static Texture2D RotateClockwise90Degrees(Texture2D texture) {
		Color[] srcPixels= texture.GetPixels();
		Color[] dstPixels= new Color[srcPixels.Length];
		int texWidth= texture.width;
		int texHeight= texture.height;
		for (int y= 0; y < texWidth; y++) {
			for (int x= 0; x < texHeight; x++) {
				// The result is texHeight wide and texWidth high. Destination row y, column x takes
				// source row x, column texWidth - 1 - y; for a 4 by 4 texture, destination (x 1, y 0)
				// reads source row 1, column 3.
				dstPixels[y * texHeight + x]= srcPixels[x * texWidth + (texWidth - 1 - y)];
			}
		}
		Texture2D newTexture= new Texture2D(texHeight, texWidth);
		newTexture.SetPixels(dstPixels);
		return newTexture;
	}

	public static Texture2D RotateCounterClockwise90Degrees(Texture2D texture) {
		Color[] srcPixels= texture.GetPixels();
		Color[] dstPixels= new Color[srcPixels.Length];
		int texWidth= texture.width;
		int texHeight= texture.height;
		for (int y= 0; y < texWidth; y++) {
			for (int x= 0; x < texHeight; x++) {
				// Destination row y, column x takes source row texHeight - 1 - x, column y, which
				// is the mirror of the clockwise mapping.
				dstPixels[y * texHeight + x]= srcPixels[(texHeight - 1 - x) * texWidth + y];
			}
		}
		Texture2D newTexture= new Texture2D(texHeight, texWidth);
		newTexture.SetPixels(dstPixels);
		return newTexture;
	}
	
	public static Texture2D Transpose(Texture2D texture) {
		Color[] srcPixels= texture.GetPixels();
		Color[] dstPixels= new Color[srcPixels.Length];
		int texWidth= texture.width;
		int texHeight= texture.height;
		for (int y= 0; y < texWidth; y++) {
			for (int x= 0; x < texHeight; x++) {
				// Swaps each pixel's row and column, which mirrors the image across its main
				// diagonal.
				dstPixels[y * texHeight + x]= srcPixels[x * texWidth + y];
			}
		}
		Texture2D newTexture= new Texture2D(texHeight, texWidth);
		newTexture.SetPixels(dstPixels);
		return newTexture;
	}
	
	public static Texture2D TransposePerpendicular(Texture2D texture) {
		Color[] srcPixels= texture.GetPixels();
		Color[] dstPixels= new Color[srcPixels.Length];
		int texWidth= texture.width;
		int texHeight= texture.height;
		for (int y= 0; y < texWidth; y++) {
			for (int x= 0; x < texHeight; x++) {
				// Reverses both row and column before swapping them, which mirrors the image
				// across the other diagonal.
				dstPixels[y * texHeight + x]= srcPixels[(texHeight - 1 - x) * texWidth + (texWidth - 1 - y)];
			}
		}
		Texture2D newTexture= new Texture2D(texHeight, texWidth);
		newTexture.SetPixels(dstPixels);
		return newTexture;
	}
	
	/// <summary>
	/// Overwrites the destination with every source pixel, transparent ones included. The source,
	/// shifted by the offset, must lie inside the destination, because indices are not clipped.
	/// </summary>
	public static void Blit(Texture2D dst, Texture2D src, int offsetX, int offsetY) {
		int srcTexWidth= src.width;
		int dstTexWidth= dst.width;
		Color[] dstPixels= dst.GetPixels();
		Color[] srcPixels= src.GetPixels();
		for (int y = 0; y < src.height; y++) {
			for (int x = 0; x < src.width; x++) {
				dstPixels[(y+offsetY) * dstTexWidth + x + offsetX]= srcPixels[y * srcTexWidth + x];
			}
		}
		dst.SetPixels(dstPixels);
	}
	
	/// <summary>
	/// Runs the same copy as Blit, except that each pixel is blended into the destination according
	/// to its own alpha. Any exception is logged; SetPixels is then skipped, so the destination
	/// keeps its old pixels.
	/// </summary>
	public static void BlitAlpha(Texture2D dstTexture, Texture2D srcTexture, int offsetX, int offsetY) {
		try {
			int xTotal= srcTexture.width;
			int yTotal= srcTexture.height;
			int dstWidth= dstTexture.width;
			Color[] dstPixels= dstTexture.GetPixels();
			Color[] srcPixels= srcTexture.GetPixels();
			for (int y = 0; y < yTotal; y++) {
				for (int x = 0; x < xTotal; x++) {
					int dstIndex= (y+offsetY) * dstWidth + x + offsetX;
					int srcIndex= y * xTotal + x;
					Color newColor= srcPixels[srcIndex];
					// Pixels at or below 0.001 alpha are left out, so fully transparent areas do
					// not touch the destination.
					if (newColor.a > 0.001f) {
						// Lerp by source alpha: a white pixel at 0.25 over red gives 75% red plus
						// 25% white. The stored alpha is blended the same way.
						dstPixels[dstIndex]= Color.Lerp(dstPixels[dstIndex], newColor, newColor.a);
					}
				}
			}
			dstTexture.SetPixels(dstPixels);
		} catch(Exception ex) {
			Debug.Log("Problem blitting texture. " + ex.ToString());
		}
	}
}
