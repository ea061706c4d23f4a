/// <summary>
/// Wave behaviour, stored as an integer in level files ("wave_mode", default 0): Twoway is the
/// ordinary wave (a turn button appears when it has more than one spawn point), Snipe zooms the
/// scope and focuses the next living target, Withdraw turns off the player's fixed turning.
/// </summary>
public enum WaveMode
{
	Twoway,
	Snipe,
	Withdraw,
}
