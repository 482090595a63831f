/*
 * Top bar: the back button returns to the home view unless the current view forbids leaving. The
 * currency buttons either scroll an already open ShopView to a section or switch to the shop with
 * that section.
 */
using UnityEngine;
using UnityEngine.UI;

public class Top : MonoBehaviour
{
    public Text txtUsername;

    public Text txtCurrentCash;

    public Text txtCurrentGold;

    public Text txtCurrentLevel;

    public Image imgCurProcess;

    public GameObject goBackBtn;

    public Image imgCurRankUser;

    public Text txtBarProcess;

    public void OnBackHome()
    {
        // Unity's object check treats a missing or destroyed view as false. In that case the
        // switch home happens with no isCanQuitView check.
        if (SingletonMono<ViewManager>.instance.CurrentView)
        {
            if (SingletonMono<ViewManager>.instance.CurrentView.isCanQuitView)
            {
                SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(true);
                SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.HomeView);
            }
        }
        else
        {
            SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(true);
            SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.HomeView);
        }
    }

    public void OnShowShop(int index)
    {
        // When the shop is already showing, it only scrolls to the section instead of switching
        // views again.
        if (SingletonMono<ViewManager>.instance.CurrentView is ShopView currentView)
        {
            currentView.MoveToPosItem((ItemInShopIndex) index);
        }
        else
        {
            SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(true);
            SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView, new ShopViewParams()
            {
                index = index
            });
        }
    }
}
