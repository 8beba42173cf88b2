/// <summary>
/// Names four phases a game moves through, from start to game over.
/// </summary>
public enum GameState
{
	Begin,
	Play,
	Pause,
	GameOver
}
