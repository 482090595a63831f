using UnityEngine;

/// <summary>
/// The menu bars above the views: the top bar (name, level and exp, gold, cash) kept in step with
/// the player's data, and the bottom bar with its badges. Both show on the menu views and hide
/// while a scene loads or a battle runs; the top bar's home button shows away from home.
/// </summary>
public class TopController : MonoBehaviour
{
    public Top top;

    public Bottom bottom;

    private void Awake()
    {
        SingletonMono<ViewManager>.instance.ChangeViewEvent += OnChangeView;
    }

    private void OnDestroy()
    {
        if (SingletonMono<ViewManager>.instance != null)
            SingletonMono<ViewManager>.instance.ChangeViewEvent -= OnChangeView;
    }

    private void Update()
    {
        if (top.gameObject.activeSelf)
            Setup();
    }

    private void OnChangeView(ViewIndex viewIndex)
    {
        bool isMenuView = viewIndex != ViewIndex.EmptyView && viewIndex != ViewIndex.LoadingView && viewIndex != ViewIndex.LoadGameView && viewIndex != ViewIndex.LoadOnlineView;
        top.gameObject.SetActive(isMenuView);
        bottom.gameObject.SetActive(isMenuView);
        if (!isMenuView)
            return;
        top.goBackBtn.SetActive(viewIndex != ViewIndex.HomeView);
        Setup();
        bottom.CheckStatusAll();
    }

    public void Setup()
    {
        PlayerInfo info = SingletonMono<DataManager>.instance.PlayerData.playerInfoData;
        top.txtUsername.text = info.playerName;
        top.txtCurrentLevel.text = info.playerCurrentLevel.ToString();
        top.txtCurrentGold.text = SingletonMono<DataManager>.instance.GetItemAmount(ItemType.gold).ToString();
        top.txtCurrentCash.text = SingletonMono<DataManager>.instance.GetItemAmount(ItemType.cash).ToString();
        // At the last level the exp to the next level is 0 and the bar stays full.
        top.imgCurProcess.fillAmount = info.expToReachNextLevel > 0 ? (float)info.playerCurrentExp / info.expToReachNextLevel : 1f;
        top.txtBarProcess.text = info.playerCurrentExp + "/" + info.expToReachNextLevel;
    }
}
