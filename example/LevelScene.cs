// Scene 2, "Baked 1": one playable level built in code from the game's own components.
using UnityEngine;

public static class LevelScene
{
	public const string Name = "Baked 1";

	public static void Build()
	{
	}
}
