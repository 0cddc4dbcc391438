// Stands in for the engine's standard assets (Perlin noise), written from the game's calls.
using System;

/// <summary>
/// Gradient noise: smooth values in about -1..1 that are 0 at whole-number points.
/// </summary>
public class Perlin
{
	// Shuffled 0..255, twice over, so lookups of index + 1 need no wrapping.
	static int[] perm = MakePermutation();

	public Perlin()
	{
	}

	public static float Noise(float x, float y)
	{
		return Noise(x, y, 0);
	}

	public static float Noise(float x, float y, float z)
	{
		int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y), zi = (int)Math.Floor(z);
		// Position inside the unit cell, and its eased weights.
		float fx = x - xi, fy = y - yi, fz = z - zi;
		float u = Fade(fx), v = Fade(fy), w = Fade(fz);
		xi &= 255; yi &= 255; zi &= 255;

		// Each corner's gradient, dotted with the offset from that corner, blended across the cell.
		float x00 = Lerp(u, Corner(xi, yi, zi, fx, fy, fz), Corner(xi + 1, yi, zi, fx - 1, fy, fz));
		float x10 = Lerp(u, Corner(xi, yi + 1, zi, fx, fy - 1, fz), Corner(xi + 1, yi + 1, zi, fx - 1, fy - 1, fz));
		float x01 = Lerp(u, Corner(xi, yi, zi + 1, fx, fy, fz - 1), Corner(xi + 1, yi, zi + 1, fx - 1, fy, fz - 1));
		float x11 = Lerp(u, Corner(xi, yi + 1, zi + 1, fx, fy - 1, fz - 1), Corner(xi + 1, yi + 1, zi + 1, fx - 1, fy - 1, fz - 1));
		return Lerp(w, Lerp(v, x00, x10), Lerp(v, x01, x11));
	}

	static float Corner(int xi, int yi, int zi, float dx, float dy, float dz)
	{
		int hash = perm[perm[perm[xi] + yi] + zi];
		// One of the twelve directions to the edges' midpoints of a cube.
		switch (hash % 12)
		{
			case 0: return dx + dy;
			case 1: return -dx + dy;
			case 2: return dx - dy;
			case 3: return -dx - dy;
			case 4: return dx + dz;
			case 5: return -dx + dz;
			case 6: return dx - dz;
			case 7: return -dx - dz;
			case 8: return dy + dz;
			case 9: return -dy + dz;
			case 10: return dy - dz;
			default: return -dy - dz;
		}
	}

	// 6t^5 - 15t^4 + 10t^3: flat at both ends, so cells join smoothly.
	static float Fade(float t)
	{
		return t * t * t * (t * (t * 6 - 15) + 10);
	}

	static float Lerp(float t, float a, float b)
	{
		return a + t * (b - a);
	}

	static int[] MakePermutation()
	{
		// A fixed seed, so the noise is the same on every run.
		Random random = new Random(1234);
		int[] p = new int[512];
		for (int i = 0; i < 256; i++) p[i] = i;
		for (int i = 255; i > 0; i--)
		{
			int j = random.Next(i + 1);
			int swap = p[i];
			p[i] = p[j];
			p[j] = swap;
		}
		for (int i = 0; i < 256; i++) p[256 + i] = p[i];
		return p;
	}
}
