/*
 * Starts this scale tween from the object's current scale to a target; a zero or negative duration
 * applies the end scale at once and disables it.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Scale(LL)")]
public class TweenScale_Custom : TweenScale
{
    public static TweenScale_Custom Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale_Custom comp = UITweener.Begin<TweenScale_Custom>(go, duration);
        comp.from = comp.scale;
        comp.to = scale;

        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
