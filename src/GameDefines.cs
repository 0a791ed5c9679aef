/// <summary>
/// Definitions shared by the whole game.
/// </summary>
public static class GameDefines
{
	/// <summary>
	/// The screen the game is on; GameplayScreen only while a level is played.
	/// </summary>
	public enum GameState
	{
		SplashScreen,
		LevelSelect,
		GameplayScreen
	}
}
