// Stands in for the community "SwipeControlXY" script (swipe scrolling in two axes). It reads no touches
// of its own: it stays still unless the host drags it (Drag), which moves currentValue within
// minValue..maxValue and smoothValue with it.
using UnityEngine;

public class SwipeControlXY : MonoBehaviour
{
    public bool controlEnabled = true;
    public Rect activeArea;
    public Vector2 maxValue;
    public Vector2 minValue;
    public Vector2 startValue;
    public Vector2 currentValue;
    public Vector2 smoothValue;

    public void Setup()
    {
        currentValue = new Vector2(Clamp(startValue.x, minValue.x, maxValue.x), Clamp(startValue.y, minValue.y, maxValue.y));
        smoothValue = currentValue;
    }

    // Host: a finger drag by delta (in the control's value units), if the control takes input now.
    public void Drag(Vector2 delta)
    {
        if (!controlEnabled || !isActiveAndEnabled) return;
        currentValue = new Vector2(Clamp(currentValue.x + delta.x, minValue.x, maxValue.x), Clamp(currentValue.y + delta.y, minValue.y, maxValue.y));
        smoothValue = currentValue;
    }

    // The screens set a maximum below the minimum for leftward lists, so the bounds go either way.
    static float Clamp(float v, float a, float b)
    {
        return Mathf.Clamp(v, Mathf.Min(a, b), Mathf.Max(a, b));
    }
}
