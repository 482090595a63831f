/*
 * A health bar that Setup binds to a transform: each UpdateHp shows it for timeShow seconds, and
 * LateUpdate moves it onto the target every frame, hides it when that time runs out, and destroys
 * it once the target is gone.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A unit's health bar: it follows the unit, shows for timeShow seconds after each change, and goes
/// away with the unit.
/// </summary>
public class HpControl : MonoBehaviour
{
    public GameObject goBar;
    public Image imgHp;
    public Text txtLevel;
    public Color colorPlayer = Color.green;
    public Color colorEnemy = Color.red;

    private Transform transTarget;
    private float timeShow;
    private float timeHide;

    public void Setup(Transform _transTarget, float _timeShow, bool isEnemy, int level)
    {
        transTarget = _transTarget;
        timeShow = _timeShow;
        imgHp.color = isEnemy ? colorEnemy : colorPlayer;
        imgHp.fillAmount = 1f;
        txtLevel.text = level.ToString();
        goBar.SetActive(false);
    }

    public void UpdateHp(float percent)
    {
        imgHp.fillAmount = Mathf.Clamp01(percent);
        timeHide = timeShow;
        // A percent of zero or below hides the bar at once, so a dead unit's bar does not linger
        // for timeShow.
        goBar.SetActive(percent > 0);
    }

    private void LateUpdate()
    {
        if (!transTarget)
        {
            Destroy(gameObject);
            return;
        }
        transform.position = transTarget.position;
        timeHide -= Time.deltaTime;
        if (timeHide <= 0)
            goBar.SetActive(false);
    }
}
