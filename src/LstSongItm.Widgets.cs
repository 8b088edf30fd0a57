/// <summary>
/// The row's widgets: the song's title and artist, its status lines, and the toggle that enables the
/// song (SetSongEnabled takes and gives the song's disabled flag, so the toggle passes its opposite).
/// </summary>
public partial class LstSongItm
{
	public LstSongItm()
	{
		LblTitle = new Label2(() => Data.Title2);
		LblArtist = new Label2(() => Data.Artist2);
		TglEnabled = new Toggle(new Label2(Get_EnableLbl), () => !Data.IsDisabled, value => !SetSongEnabled(Data, !value));
		LblSongStatus = new Label2(GetSongStatus);
		LblInstallStatus = new Label2(GetSongDlInstallStatus);
	}
}
