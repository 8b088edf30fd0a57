/*
 * Draws a two-hand timing meter and fill from early and late timing ratios in Set.
 */
using UnityEngine;

public class UIXTimingGraph : MonoBehaviour {
    public UILabel TimingLabel;

    public UISprite LateHandSprite;
    public UISprite EarlyHandSprite;
    public UISprite GlowFillSprite;

    public void Set(float earlyTiming, float lateTiming, float timing, string text) {
        // Each ratio is clamped to 0–1 and mapped to an angle: early 0 gives 90° and early 1 gives
        // −90°; late runs the opposite way. The fill is their average, so 0.4 and 0.8 give 0.6.
        float earlyMeterAngle = Mathf.Lerp(90f, -90f, earlyTiming);
        float lateMeterAngle = Mathf.Lerp(-90f, 90f, lateTiming);

        GlowFillSprite.fillAmount = ((0.5f * earlyTiming) + (0.5f * lateTiming));
        EarlyHandSprite.transform.localEulerAngles = new Vector3(0f, 0f, earlyMeterAngle);
        LateHandSprite.transform.localEulerAngles = new Vector3(0f, 0f, lateMeterAngle);
        TimingLabel.text = text;
    }
}
