using DG.Tweening;
using UnityEngine;

/// <summary>
/// The battle's top bar (slid in when the ship arrives, out when the mission ends), its pause
/// button, and the health bars that follow the units.
/// </summary>
public class IngameUIControl : SingletonMono<IngameUIControl>
{
    public RectTransform rectTopUiIngame;
    public GameObject btnPause;
    public HpControl prefabHpControl;
    public Transform containerHealthBar;

    public HpControl SpawnHealthBar(Transform transTarget, float timeShow, bool isEnemy, int level)
    {
        HpControl hpControl = Instantiate(prefabHpControl, containerHealthBar, false);
        hpControl.Setup(transTarget, timeShow, isEnemy, level);
        return hpControl;
    }

    public void MoveRectTopUIIngame()
    {
        rectTopUiIngame.DOAnchorPosY(0, 0.2f);
    }

    public void MoveBackRectTopUIIngame()
    {
        rectTopUiIngame.DOAnchorPosY(250, 0.2f);
    }

    public void DisableBtnPause()
    {
        btnPause.SetActive(false);
    }
}
