/// <summary>
/// A global flag, on by default, that the race example turns off before building the race.
/// </summary>
public static class TerrainPerformanceStatic {
	public static bool opponentShadowsOn = true;
}
