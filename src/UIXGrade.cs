using UnityEngine;

/// <summary>
/// The grade badge of a chart, tinted by its difficulty. It is redrawn when the difficulty or the
/// grade changed, or when forced; no grade yet hides it.
/// </summary>
public class UIXGrade : MonoBehaviour
{
	public UISprite GradeIcon;

	private Song.Difficulty m_Difficulty = Song.Difficulty.Unknown;
	private ChartGrade m_Grade = ChartGrade.NA;

	public void Refresh(Song.Difficulty difficulty, ChartGrade grade, bool force)
	{
		if (!force && difficulty == m_Difficulty && grade == m_Grade)
		{
			return;
		}
		m_Difficulty = difficulty;
		m_Grade = grade;
		if (GradeIcon != null)
		{
			GradeIcon.enabled = grade != ChartGrade.NA;
			GradeIcon.spriteName = "RRUI-2D_ICO_Grade_" + grade;
			GradeIcon.color = SubSystem<GameplayMgr>.Instance.GetDifficultyUIColor(difficulty);
		}
	}
}
