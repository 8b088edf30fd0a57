/// <summary>
/// The interface's sound effects, one SoundCue per sound, played by field or by Cue value.
/// </summary>
public class SystemSFX : SFXBank
{
	/// <summary>
	/// Each value is its field's name plus "Cue", so adding a sound takes a value, a field and a
	/// case in Play.
	/// </summary>
	public enum Cue
	{
		/// <summary>
		/// Values count from 0 in this order, so inserting one renumbers every value after it.
		/// </summary>
		BackCue,
		CoinsErrorCue,
		CoinsGetCue,
		CoinsUsedCue,
		ErrorCue,
		FailCue,
		FieldSelectedCue,
		GenericButtonPressCue,
		GenericOptionChangeCue,
		LevelUpCue,
		MenuChangeCue,
		NoCue,
		OperatorMenuSliderPressedCue,
		OperatorMenuSliderReleasedCue,
		PauseCue,
		PopupCloseCue,
		PopupOpenCue,
		RankDownCue,
		RankUpCue,
		SettingDownCue,
		SettingUpCue,
		StartCue,
		ToggleOffCue,
		ToggleOnCue,
		UnpauseCue,
		WifiConnectionFailedCue,
		WifiConnectionSucceededCue,
		XpUpCue,
		YesCue
	}

	public SoundCue Back;
	public SoundCue CoinsError;
	public SoundCue CoinsGet;
	public SoundCue CoinsUsed;
	public SoundCue Error;
	public SoundCue Fail;
	public SoundCue FieldSelected;
	public SoundCue GenericButtonPress;
	public SoundCue GenericOptionChange;
	public SoundCue LevelUp;
	public SoundCue MenuChange;
	public SoundCue No;
	public SoundCue OperatorMenuSliderPressed;
	public SoundCue OperatorMenuSliderReleased;
	public SoundCue Pause;
	public SoundCue PopupClose;
	public SoundCue PopupOpen;
	public SoundCue RankDown;
	public SoundCue RankUp;
	public SoundCue SettingDown;
	public SoundCue SettingUp;
	public SoundCue Start;
	public SoundCue ToggleOff;
	public SoundCue ToggleOn;
	public SoundCue Unpause;
	public SoundCue WifiConnectionFailed;
	public SoundCue WifiConnectionSucceeded;
	public SoundCue XpUp;
	public SoundCue Yes;

	public void Play(Cue cue)
	{
		// A value outside the enum, such as a cast int, matches no case and plays nothing.
		switch (cue)
		{
		case Cue.BackCue: Back.Play(); break;
		case Cue.CoinsErrorCue: CoinsError.Play(); break;
		case Cue.CoinsGetCue: CoinsGet.Play(); break;
		case Cue.CoinsUsedCue: CoinsUsed.Play(); break;
		case Cue.ErrorCue: Error.Play(); break;
		case Cue.FailCue: Fail.Play(); break;
		case Cue.FieldSelectedCue: FieldSelected.Play(); break;
		case Cue.GenericButtonPressCue: GenericButtonPress.Play(); break;
		case Cue.GenericOptionChangeCue: GenericOptionChange.Play(); break;
		case Cue.LevelUpCue: LevelUp.Play(); break;
		case Cue.MenuChangeCue: MenuChange.Play(); break;
		case Cue.NoCue: No.Play(); break;
		case Cue.OperatorMenuSliderPressedCue: OperatorMenuSliderPressed.Play(); break;
		case Cue.OperatorMenuSliderReleasedCue: OperatorMenuSliderReleased.Play(); break;
		case Cue.PauseCue: Pause.Play(); break;
		case Cue.PopupCloseCue: PopupClose.Play(); break;
		case Cue.PopupOpenCue: PopupOpen.Play(); break;
		case Cue.RankDownCue: RankDown.Play(); break;
		case Cue.RankUpCue: RankUp.Play(); break;
		case Cue.SettingDownCue: SettingDown.Play(); break;
		case Cue.SettingUpCue: SettingUp.Play(); break;
		case Cue.StartCue: Start.Play(); break;
		case Cue.ToggleOffCue: ToggleOff.Play(); break;
		case Cue.ToggleOnCue: ToggleOn.Play(); break;
		case Cue.UnpauseCue: Unpause.Play(); break;
		case Cue.WifiConnectionFailedCue: WifiConnectionFailed.Play(); break;
		case Cue.WifiConnectionSucceededCue: WifiConnectionSucceeded.Play(); break;
		case Cue.XpUpCue: XpUp.Play(); break;
		case Cue.YesCue: Yes.Play(); break;
		}
	}
}
