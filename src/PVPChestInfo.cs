using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One PvP chest slot of the PvP view: empty, or the chest it holds with the time left until it
/// can be opened.
/// </summary>
public class PVPChestInfo : MonoBehaviour
{
    [SerializeField]
    private GameObject goEmpty;

    [SerializeField]
    private GameObject goChest;

    [SerializeField]
    private Image imgChest;

    [SerializeField]
    private Text txtTimeOpen;

    private ChestRewardData chestRewardData;

    public void SetData(ChestRewardData data)
    {
        chestRewardData = data;
        goEmpty.SetActive(!data.isHaveChest);
        goChest.SetActive(false);
    }

    public void ShowChest()
    {
        if (!chestRewardData.isHaveChest) return;
        goChest.SetActive(true);
        imgChest.sprite = Resources.Load<Sprite>("Image/ChestObject/" + ConfigManager.configGacha.GetRecord(chestRewardData.idChest).prefab_name);

        // An unreadable time counts as openable now, as on the map.
        DateTime now = SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
        DateTime timeCanOpen;
        if (!DateTime.TryParse(chestRewardData.timeCanOpen, out timeCanOpen)) timeCanOpen = now;
        TimeSpan timeLeft = timeCanOpen - now;
        txtTimeOpen.text = timeLeft > TimeSpan.Zero
            ? string.Format("{0:00}:{1:00}:{2:00}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds)
            : ScriptLocalization.Get("KEY_UI_PVP_CHEST_OPEN");
    }
}
