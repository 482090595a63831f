/*
 * Extends the base player with HP-threshold shields, win-shield icons and a ping indicator for PVP
 * matches. SetupBaseHP reads a list of HP percentages from config and builds one shield marker on
 * the HP bar and one hidden win icon per entry. The overridden CurrentBaseHP setter reports each
 * threshold the HP falls past to MissionManager, using up the list from its end.
 * ToggleShowWifiObject starts a coroutine that updates the ping readout every second, either with
 * real Photon ping or a fake value when playing a bot.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LogicPlayerPVP : LogicPlayer
{
    [SerializeField] private RectTransform rectHpBar;
    [SerializeField] private GameObject prefabShieldUI;
    [SerializeField] private GameObject prefabShieldWinUI;
    [SerializeField] private RectTransform transContainWinShields;

    [SerializeField] private GameObject goWifi;
    [SerializeField] private Image wifiImage;
    [SerializeField] private Text currentPingTxt;

    private bool isPingHigh = false;

    bool IsPingHigh
    {
        get => isPingHigh;
        set
        {
            isPingHigh = value;
            if (isPingHigh)
            {
                wifiImage.color = Color.red;
                currentPingTxt.color = Color.red;
            }
            else
            {
                wifiImage.color = Color.green;
                currentPingTxt.color = Color.green;
            }
        }
    }
    /// <summary>
    /// The colour only switches when the state changes across 150 ms: 151 turns it red, 150 turns
    /// it back green.
    /// </summary>
    int CurrentPing
    {
        set
        {
            currentPingTxt.text = value + "ms";
            if (value > 150 && !isPingHigh)
            {
                IsPingHigh = true;
            }
            else if (value <= 150 && isPingHigh)
            {
                IsPingHigh = false;
            }
        }
    }

    #region Player with bot

    public bool IsPlayWithBot { get; set; }

    #endregion

    private List<PlayerHealthUIShield> listShield = new List<PlayerHealthUIShield>();
    private List<PlayerHealthUIShield> listWinShield = new List<PlayerHealthUIShield>();
    private List<int> listHpPercent = new List<int>();

    public override int CurrentBaseHP
    {
        get { return currentBaseHP; }
        set
        {
            if (value < currentBaseHP)
            {
                BaseOnDamageEvent();
            }
            if (isImmortal && currentBaseHP <= TotalHP / 5) return;
            currentBaseHP = value;
            if (twrHpBar != null) twrHpBar.Kill();
            twrHpBar = imgBaseHP.DOFillAmount((float)currentBaseHP / totalBaseHP, 0.2f).SetEase(Ease.Linear);

            txtPlayerHP.text = currentBaseHP <= 0 ? "0" : "" + currentBaseHP;

            // Thresholds are consumed from the last element, so crossing works only while that
            // element is the highest one left, which means an ascending list. With [25, 50, 75]
            // and HP falling to 90 of 200 (0.45), 75 and 50 are removed with two score calls and
            // 25 stops the loop.
            while (listHpPercent.Count > 0 && (float)currentBaseHP / TotalHP <= (float)listHpPercent[listHpPercent.Count - 1] / 100f)
            {
                MissionManager.instance.OnPlayerLoseScore(this);
                listHpPercent.RemoveAt(listHpPercent.Count - 1);
            }

            // Like the base setter, this fires on every assignment at or below zero.
            if (currentBaseHP <= 0)
                InvokeBaseHpEnemyEmptyEvent();
        }
    }

    public override void SetupBaseHP(int health)
    {
        base.SetupBaseHP(health);
        // The base call has already run the setter against the previous list, so setup itself
        // reports no thresholds.
        listHpPercent = ConfigManager.configDefault.GetListHpPercent();

        for (int i = 0; i < listHpPercent.Count; i++)
        {
            // The marker offset is the threshold's share of the bar width minus 27, e.g. 50 % of a
            // 300-wide bar gives 123.
            float w = (listHpPercent[i] / 100.0f) * rectHpBar.rect.width - 27.0f;
            //Initial shield on player HP
            GameObject shieldGo = Instantiate<GameObject>(prefabShieldUI);
            shieldGo.transform.SetParent(rectHpBar, false);
            shieldGo.transform.localScale = Vector3.one;
            PlayerHealthUIShield shield = shieldGo.GetComponent<PlayerHealthUIShield>();
            shield.Setup(w);
            listShield.Add(shield);

            //Initial shield-win UI
            GameObject shieldWinGo = Instantiate<GameObject>(prefabShieldWinUI);
            shieldWinGo.transform.SetParent(transContainWinShields, false);
            shieldWinGo.transform.localScale = Vector3.one * 2.0f;
            listWinShield.Add(shieldWinGo.GetComponent<PlayerHealthUIShield>());
            // Win icons stay hidden until WinOneShield reveals them one at a time.
            shieldWinGo.SetActive(false);
        }
    }

    public override void LoseOneShield()
    {
        // Breaks the marker created last, which pairs with the threshold taken from the end of
        // listHpPercent.
        if (listShield.Count > 0)
        {
            listShield[listShield.Count - 1].SetShieldBreak(true);
            listShield.RemoveAt(listShield.Count - 1);
        }
    }

    public override void WinOneShield()
    {
        if (listWinShield.Count > 0)
        {
            listWinShield[0].SetShieldWin();
            listWinShield.RemoveAt(0);
        }
    }

    public void ToggleShowWifiObject(bool isActive)
    {
        goWifi.SetActive(isActive);

        if (isActive)
        {
            // Each call with true starts another loop; passing false hides the icon but nothing
            // here stops the running coroutine.
            StartCoroutine(nameof(ShowCurrentPing));
        }
    }

    IEnumerator ShowCurrentPing()
    {
        IsPingHigh = false;
        while (true)
        {
            if (IsPlayWithBot)
            {
                // Random.Range with ints excludes the upper bound, so bot ping shows 60 to 64 ms.
                CurrentPing = Random.Range(60, 65);
            }
            else
            {
                CurrentPing = PhotonNetwork.GetPing();
            }
            yield return new WaitForSeconds(1.0f);
        }
    }
}
