/// <summary>
/// The row's widgets: the chart's song title, best points and level, and the button that shows the
/// chart's best score.
/// </summary>
public partial class LstChartScoresItm
{
	public LstChartScoresItm()
	{
		LblTitle = new Label2(() => Data.LinkedSong.Title2);
		LblPoints = new Label2(() => Data.BestPoints.ToString());
		LblLevel = new Label2(() => Data.ClearCount.ToString());
		BtnView = new Btn(new Label2(GetViewBtnText), btn => State<ScoreOverview>.Instance.View(Data));
	}
}
