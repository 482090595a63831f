using DG.Tweening;
using UnityEngine;

/// <summary>
/// The layer above views and dialogs: a full-screen block that stops touches while a screen
/// changes, the loading image shown while waiting on the server, and the amounts that fly from
/// where they were won to the top bar.
/// </summary>
public class SystemUIController : SingletonMono<SystemUIController>
{
    public GameObject goBlockTouch;

    public GameObject goLoadingImage;

    public Camera viewCamera;

    public TopController topController;

    public PrefabPlusItem prefabPlusItem;

    public Transform transTopBar;

    public Sprite spriteGold;

    public Sprite spriteCash;

    public Sprite spriteExp;

    public void ToggleBlockUITouch(bool isBlock)
    {
        goBlockTouch.SetActive(isBlock);
    }

    public void ToggleLoadingImage(bool isShow)
    {
        goLoadingImage.SetActive(isShow);
    }

    public void SpawnGoldPlus(int amount, Vector3 position, bool isOnTop = true)
    {
        SpawnItem(spriteGold, amount, position, isOnTop);
    }

    public void SpawnCashPlus(int amount, Vector3 position, bool isOnTop = true)
    {
        SpawnItem(spriteCash, amount, position, isOnTop);
    }

    // The bar's own fill and level follow the player's data; the amount flies to it.
    public void SpawnEXPPlus(int amount, float fillAmount, Vector3 position, int level, bool isOnTop = true)
    {
        SpawnItem(spriteExp, amount, position, isOnTop);
    }

    // isOnTop draws the amount above the dialogs, else above the views only.
    public void SpawnItem(Sprite sprite, int amount, Vector3 position, bool isOnTop = true)
    {
        PrefabPlusItem item = Instantiate(prefabPlusItem, isOnTop ? transform : SingletonMono<ViewManager>.instance.transform);
        item.transform.position = position;
        item.Setup(sprite, amount);
        item.transform.DOMove(transTopBar.position, 1f).OnComplete(() => Destroy(item.gameObject));
    }
}
