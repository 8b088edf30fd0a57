/// <summary>
/// The menu music loops. Each plays looping at the music volume; Stop ends whichever is playing.
/// </summary>
public class SystemLoops : SFXBank
{
	public SoundCue Title = new SoundCue { Loop = true };
	public SoundCue SubMenus = new SoundCue { Loop = true };
	public SoundCue Results = new SoundCue { Loop = true };

	public void Stop()
	{
		Title.Stop();
		SubMenus.Stop();
		Results.Stop();
	}
}
