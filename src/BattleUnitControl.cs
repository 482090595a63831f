/*
 * Battle-deck slot card built on DeckUnitControl. Setup shows it as a filled slot, and
 * ShowBlackCover turns it into an empty placeholder. OnClick either toggles the card's selection
 * or, while DeckView is in replace mode, animates the waiting card onto this slot and hands the
 * swap to DeckView.EndUse.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BattleUnitControl : DeckUnitControl
{
    public Canvas canvas;
    public GameObject goEmpty;
    public GameObject goAmount;
    public Button btnClick;
    public Transform transBGUnit;

    private void Start()
    {
        DisActive();
    }

    public override void Setup(UnitData _unitData, DeckView _deckView)
    {
        base.Setup(_unitData, _deckView);
        goAmount.SetActive(true);
        goEmpty.SetActive(false);
        btnClick.gameObject.SetActive(true);
        // Order 3 matches the collection cards; OnClick lifts the flying card to 5 so it draws
        // above both.
        canvas.sortingOrder = 3;
    }

    public override void OnClick()
    {
        base.OnClick();
        if (deckView.isUse)
        {
            // In replace mode the card waiting to be placed is the first child of goChildCoverPos.
            // It slides onto this slot's background over 0.2 s before the swap is committed.
            var transMove = deckView.goChildCoverPos.transform.GetChild(0);

            transMove.GetComponent<Canvas>().sortingOrder = 5;

            transMove.DOMove(transBGUnit.position, 0.2f).OnComplete(() =>
            {
                deckView.EndUse(this);
                deckView.colorImg.color = new Color32(0, 0, 0, 50);
            });
        }
        else
        {
            goSelect.SetActive(!goSelect.activeSelf);
            // An upgrade needs enough cards and enough upgrade items. When both hold, the selected
            // card shows the upgrade button; otherwise it shows the info button.
            var checkDataItemUpgrade = unitData.isEnoughCardToUpgrade && SingletonMono<DataManager>.instance.GetItemAmount(unitData.itemUpgrade) >= unitData.numItemNeedToUpgrade;
            goUpgrade.SetActive(goSelect.activeSelf && checkDataItemUpgrade);
            goBtnInfo.SetActive(goSelect.activeSelf && !checkDataItemUpgrade);
            deckView.OnClick(this);
        }
    }

    public void ShowBlackCover()
    {
        goEmpty.SetActive(true);
        goSelect.SetActive(false);
        goBtnInfo.SetActive(false);
        goUpgrade.SetActive(false);
        goAmount.SetActive(false);
        btnClick.gameObject.SetActive(false);
    }


    public override void OnUpgrade()
    {
        DisActive();
        base.OnUpgrade();
    }
}
