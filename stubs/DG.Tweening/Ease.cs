// Stand-in for DOTween's Ease: the ease curves the game uses (Tween.Evaluate computes them; anything else eases as OutQuad).
namespace DG.Tweening
{
    public enum Ease { Linear, InSine, InQuad, OutQuad, OutCubic, OutQuart }
}
