/*
 * A deck card in the collection view: a tap toggles its select and use markers plus either the
 * upgrade or the info button. Using it places a copy of a background prefab in the deck view's
 * cover slot and locks vertical scrolling before the base use logic runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CollectUnitControl : DeckUnitControl
{
    public GameObject goUse;
    public Canvas canvas;
    public GameObject goBGUnit;

    private void Start()
    {
        // Cards start with the base state and the use marker hidden.
        DisActive();
    }

    public override void DisActive()
    {
        base.DisActive();
        goUse.SetActive(false);
    }

    public override void Setup(UnitData _unitData, DeckView _deckView)
    {
        base.Setup(_unitData, _deckView);
    }

    public override void OnClick()
    {
        base.OnClick();
        // While the deck view is in use mode, only the base click runs.
        if (deckView.isUse) return;
        deckView.OnClick(this);
        goSelect.SetActive(!goSelect.activeSelf);
        goUse.SetActive(!goUse.activeSelf);
        // Upgrade and info toggle as alternatives: the one shown is hidden again, even if card or
        // item counts changed between taps.
        if (goUpgrade.activeSelf || !goBtnInfo.activeSelf && unitData.isEnoughCardToUpgrade && SingletonMono<DataManager>.instance.GetItemAmount(unitData.itemUpgrade) >= unitData.numItemNeedToUpgrade)
        {
            // Upgrade is shown only when cards suffice and owned items meet the need, e.g. 3 owned
            // for 3 needed.
            goUpgrade.SetActive(!goUpgrade.activeSelf);
        }
        else
        {
            goBtnInfo.SetActive(!goBtnInfo.activeSelf);
        }
    }

    public override void OnUpgrade()
    {
        // Markers are hidden before the base upgrade runs.
        DisActive();
        base.OnUpgrade();
    }

    public override void OnInfo()
    {
        base.OnInfo();
    }

    public override void OnUse()
    {
        GameObject goChildCover = Instantiate(goBGUnit);
        goChildCover.transform.SetParent(deckView.goChildCoverPos.transform);
        goChildCover.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        goChildCover.GetComponent<Canvas>().sortingOrder = 3;
        goChildCover.transform.localScale = Vector3.one;
        // The cover is stored on the deck view so that it can reach it later.
        deckView.goChildCover = goChildCover;
        deckView.scrollRect.vertical = false;
        base.OnUse();
    }
}
