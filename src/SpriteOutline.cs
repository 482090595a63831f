using DG.Tweening;
using UnityEngine;

/// <summary>
/// An outlined sprite of a base: tinted with its side's colour, and flashed when the base is hit.
/// </summary>
public class SpriteOutline : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    private Tween twnFade;

    public void SetColor(Color color)
    {
        spriteRenderer.color = color;
    }

    public void Fade()
    {
        if (twnFade != null)
            twnFade.Kill(true);
        Color color = spriteRenderer.color;
        twnFade = DOTween.To(() => 1f, a => spriteRenderer.color = new Color(color.r, color.g, color.b, a), 0.3f, 0.1f).SetLoops(2, LoopType.Yoyo);
    }
}
