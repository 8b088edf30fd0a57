/*
 * Shows a combo counter label that each Show call restarts. The label is sized by the combo count
 * and briefly enlarged when it appears. Update advances the show timer and hides the label after
 * ShowTime, or while the combo is 2 or less. It also scales the label between MinSize and MaxSize.
 * LastTapPosition moves the label near the latest tap, kept within the bounds, unless Show was
 * called within the last NoMoveTimeWindow seconds.
 */
using UnityEngine;

public class ComboIndicator : MonoBehaviour
{
    private const string ComboSuffix = " COMBO";

    public UILabel label;
    public float TopBounds;
    public float BottomBounds;
    public float SideBounds;

    private uint comboValue;
    private bool isShowing;
    private float showTimer;
    private float noMoveTimer;
    private Transform cachedTransform;

    public float ShowTime = 1f;
    public float FadeOutTime = 0.25f;
    public float NoMoveTimeWindow = 0.1f;
    public float MaxSize = 2f;
    public float MinSize = 1f;
    public int MaxSizeCombo = 1000;
    public float ShowSizeScaler = 1.2f;
    public float ShowSizeScalerTime = 0.1f;
    public float DisplayOffset = 1f;

    public void Start()
    {
        cachedTransform = transform;
        label.effectColor = label.color;
    }

    public void LastTapPosition(Vector3 lastTapLocation, float noteScale)
    {
        if (noMoveTimer <= 0f)
        {
            cachedTransform.localPosition = new Vector3(
                Mathf.Clamp(lastTapLocation.x, -SideBounds, SideBounds),
                Mathf.Clamp(lastTapLocation.y + DisplayOffset * noteScale, BottomBounds, TopBounds),
                0f);
        }
    }

    public void Update()
    {
        if (showTimer <= ShowTime && comboValue > 2)
        {
            isShowing = true;
            showTimer += Time.deltaTime;
        } else {
            isShowing = false;
        }

        float scaler = 1f;
        // Pop-in example: with ShowSizeScaler 1.2 and ShowSizeScalerTime 0.1, a showTimer of 0.05
        // gives t 0.5 and scaler 1.1. The epsilon check avoids dividing by zero.
        if (showTimer <= ShowSizeScalerTime && ShowSizeScalerTime > float.Epsilon)
        {
            float t = showTimer / ShowSizeScalerTime;
            scaler = Mathf.Lerp(ShowSizeScaler, 1f, t);
        }

        if (MaxSizeCombo > 0)
        {
            // Example: combo 250 with MaxSizeCombo 1000 gives ratio 0.25 and size 1.25 with the
            // default sizes. Combos above 1000 are capped at MaxSize.
            float comboRatio = Mathf.Min((float)comboValue, (float)MaxSizeCombo) / MaxSizeCombo;
            float size = Mathf.Lerp(MinSize, MaxSize, comboRatio) * scaler;
            cachedTransform.localScale = new Vector3(size, size, 1f);
        }

        if (noMoveTimer > 0f)
        {
            noMoveTimer -= Time.deltaTime;
        }

        if (!label.enabled && isShowing)
        {
            label.enabled = true;
        } else if (label.enabled && !isShowing) {
            label.enabled = false;
        }
    }

    public void Show(uint value)
    {
        comboValue = value;
        label.text = value + ComboSuffix;
        showTimer = 0f;
        noMoveTimer = NoMoveTimeWindow;
    }
}
