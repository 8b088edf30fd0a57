/*
 * Fills in the grade badge on the results screen for one difficulty. Set takes the difficulty's UI
 * color from the gameplay manager and applies it to the label, shield and disc, and at quarter
 * alpha to the two glows. It then refreshes the grade display and picks the difficulty icon.
 */
using UnityEngine;

public class UIXResultsGrade : MonoBehaviour
{
    public UILabel DifficultyLabel;
    public UISprite ShieldSprite;
    public UISprite DifficultyIcon;
    public UIXGrade Grade;
    
    public UISprite Glow;
    public UISprite StartBurstGlow;
    public UISprite Disc;

    public void Set(Song.Difficulty difficulty, ChartGrade grade,
        string labelText)
    {
        var difficultyUIColor = SubSystem<GameplayMgr>.Instance
            .GetDifficultyUIColor(difficulty);
        var translucentColor = difficultyUIColor;

        // Alpha 0.25 applies only to the two glow sprites; the label, shield and disc keep the
        // difficulty color's own alpha.
        translucentColor.a = .25f;

        DifficultyLabel.color = difficultyUIColor;
        DifficultyLabel.text = labelText;
        
        ShieldSprite.color = difficultyUIColor;
        
        Grade.Refresh(difficulty, grade, false);

        Disc.color = difficultyUIColor;
        Glow.color = translucentColor;
        StartBurstGlow.color = translucentColor;

        // Only Wild tints its icon with the difficulty color; the other three use white. Each case
        // calls MakePixelPerfect to size the icon to its new sprite and resets the label scale to
        // one. A difficulty not listed keeps the previous icon.
        switch (difficulty)
        {
            case Song.Difficulty.Easy:
            {
                DifficultyIcon.spriteName = "RRUI-2D_ICO_Easy";
                DifficultyIcon.color = Color.white;
                DifficultyIcon.MakePixelPerfect();
                DifficultyLabel.transform.localScale = Vector3.one;
                break;
            }
            case Song.Difficulty.Hard:
            {

                DifficultyIcon.spriteName = "RRUI-2D_ICO_Hard";
                DifficultyIcon.color = Color.white;
                DifficultyIcon.MakePixelPerfect();
                DifficultyLabel.transform.localScale = Vector3.one;
                break;
            }
            case Song.Difficulty.Master:
            {
                DifficultyIcon.spriteName = "RRUI-2D_ICO_Master";
                DifficultyIcon.color = Color.white;
                DifficultyIcon.MakePixelPerfect();
                DifficultyLabel.transform.localScale = Vector3.one;
                break;
            }
            case Song.Difficulty.Wild:
            {
                DifficultyIcon.spriteName = "RRUI-2D_ICO_Wild";
                DifficultyIcon.color = difficultyUIColor;
                DifficultyIcon.MakePixelPerfect();
                DifficultyLabel.transform.localScale = Vector3.one;
                break;
            }
        }
    }
}
