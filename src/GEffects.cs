using DG.Tweening;
using UnityEngine;

public static class GEffects
{
    // Fades the alpha of the object's sprite from one value to another after the delay; onStart
    // runs when the fade begins and onComplete when it ends.
    public static void Fade(GameObject obj, float duration, float from, float to, float delay, Callback onStart, Callback onComplete)
    {
        SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
        DOVirtual.Float(from, to, duration, alpha =>
        {
            Color color = renderer.color;
            color.a = alpha;
            renderer.color = color;
        }).SetEase(Ease.Linear).SetDelay(delay).OnPlay(() =>
        {
            if (onStart != null)
                onStart();
        }).OnComplete(() =>
        {
            if (onComplete != null)
                onComplete();
        });
    }
}
