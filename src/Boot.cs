using UnityEngine;

/// <summary>
/// The game's start: creates the boot objects that the first scene holds (the cameras, the UI root,
/// the Scrim, the controllers and the managers) from the Boot prefab, kept across scenes.
/// </summary>
public static class Boot
{
	[RuntimeInitializeOnLoadMethod]
	private static void CreateBootObjects()
	{
		Object.Instantiate(Resources.Load("Boot"));
	}
}
