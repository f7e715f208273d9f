/// <summary>
/// Three playback states, implicitly numbered 0 to 2: Play, Pause, Stop.
/// </summary>
public enum AudioState
{
	Play,
	Pause,
	Stop,
}
