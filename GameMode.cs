/// <summary>
/// Lists the modes a game moves between, from about to play through to results.
/// </summary>
public enum GameMode
{
	Playing,
	Upgrading,
	Results,
	AboutToPlay,
	WaveJumpipng
}
