/*
 * Easing helpers that map progress t to a value from from to to. At t 0 each returns from, and at
 * t 1 each returns to.
 */
using UnityEngine;
using System.Collections;

public static class UIMath
{
    public static float Linear(float from, float to, float t)
    {
        return from + (to - from) * t;
    }

    public static float InCirc(float from, float to, float t)
    {
        // Starts slowly: t 0.5 gives 1 - sqrt(0.75), about 0.134 of the span.
        return from + (to - from) * (1f - Mathf.Sqrt(1f - t * t));
    }

    public static float OutBack(float from, float to, float t)
    {
        const float fOver = 1.70158f;
        // Shifting t makes the curve overshoot: t 0.8 gives about 1.046 of the span before
        // settling at 1.
        t -= 1f;
        return from + (to - from) * (t * t * ((fOver + 1f) * t + fOver) + 1f);
    }
}
