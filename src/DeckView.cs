/*
 * Deck screen that owns the battle, collection and locked-unit blocks and coordinates choosing
 * units for battle. A click on any card reaches OnClick, which records the current and previous
 * card, shows the cover and scrolls when the card sits near an edge. OnUse adds the selected unit
 * directly when the battle deck has room. Otherwise it sets isUse and darkens the cover, so the
 * next battle-slot click calls EndUse to perform the replace. RefreshBattle rebuilds all three
 * blocks from DataManager after each change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DeckView : BaseView
{
    private SystemUIController systemUIControl;
    [HideInInspector] public BattleDeckControl battleDeckControl;
    [HideInInspector] public CollectDeckControl collectDeckControl;
    public Dictionary<string, Sprite> dicSprite = new Dictionary<string, Sprite>();
    [HideInInspector] public LockDeckControl lockDeckControl;
    private DeckUnitControl deckUnitControlUsed;
    private DeckUnitControl deckUnitControl;
    [HideInInspector] public GameObject goCover;
    [HideInInspector] public Image colorImg;
    public Transform transContent;
    public bool isUse;
    [HideInInspector] public DataManager dataManager;
    private GameObject goMove;
    public GameObject goChildCoverPos;
    [HideInInspector] public GameObject goChildCover;

    public RectTransform aniLock;

    public ScrollRect scrollRect;
    [SerializeField] private Sprite[] spriteFrameArray;
    [SerializeField] public Sprite spriteAttackIcon;
    [SerializeField] public Sprite spriteDefenseIcon;

    private DeckUnitControl deckUnitControlPrevious;

    public const float bgUnit = 178f;

    private RectTransform rectGoMove;
    private float minClamp;
    private float maxClamp;

    protected override void Awake()
    {
        base.Awake();
        // Frames are looked up by sprite name, and Dictionary.Add throws if two sprites share a
        // name.
        foreach (var spr in spriteFrameArray)
            dicSprite.Add(spr.name, spr);
    }

    private IEnumerator Start()
    {
        goCover.SetActive(false);
        // goMove is an invisible RectTransform, 250 high, used only to measure where a clicked
        // card sits in this view's space.
        goMove = new GameObject("goMove");
        goMove = Instantiate(goMove);
        goMove.transform.SetParent(transform);
        goMove.AddComponent<RectTransform>();
        goMove.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 250);
        colorImg = goCover.GetComponent<Image>();
        // Waiting a frame lets layout settle before goMove's starting height is read. The scroll
        // limits are that height and its negative; a start of -600 gives minClamp -600 and
        // maxClamp 600.
        yield return new WaitForEndOfFrame();
        rectGoMove = goMove.GetComponent<RectTransform>();
        maxClamp = -rectGoMove.anchoredPosition.y;
        minClamp = rectGoMove.anchoredPosition.y;
    }

    public override void Setup(ViewParam param)
    {
        if (systemUIControl == null) systemUIControl = SingletonMono<SystemUIController>.instance;
        if (dataManager == null) dataManager = SingletonMono<DataManager>.instance;

        // Touch blocking is switched off and the content scroll is reset each time the view opens.
        systemUIControl.ToggleBlockUITouch(false);
        transContent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        isUse = false;
        // The three blocks are instantiated from Resources once and reused on later Setup calls.
        // Each one receives this view so it can reach dataManager and isUse.
        if (battleDeckControl == null)
        {
            var goBattleDeck = Instantiate(Resources.Load("View/DeckView/BattleDeck", typeof(GameObject)),
                transContent, false) as GameObject;
            battleDeckControl = goBattleDeck.GetComponent<BattleDeckControl>();
            battleDeckControl.Setup(this);
        }

        if (collectDeckControl == null)
        {
            var goCollectDeck = Instantiate(Resources.Load("View/DeckView/CollectDeck", typeof(GameObject)),
                transContent, false) as GameObject;
            collectDeckControl = goCollectDeck.GetComponent<CollectDeckControl>();
            collectDeckControl.Setup(this);
        }

        if (lockDeckControl == null)
        {
            var goLockDeck = Instantiate(Resources.Load("View/DeckView/LockDeck", typeof(GameObject)),
                transContent, false) as GameObject;
            lockDeckControl = goLockDeck.GetComponent<LockDeckControl>();
            lockDeckControl.Setup(this);
        }

        RefreshBattle();
    }

    public void OnUse(DeckUnitControl _deckUnitControl)
    {
        // Below the configured maximum, the selected unit (deckUnitControl, set by the last
        // OnClick) is appended straight to the battle deck.
        if (dataManager.PlayerListUnitData.ListPlayerCurrentUnit.Count < ConfigManager.configDefault.maxUnitAllow)
        {
            dataManager.AddUnit(deckUnitControl.unitData.id);
            RefreshBattle();
        }
        else
        {   
            // Replace mode hides the top bar, makes the cover nearly opaque and scrolls the
            // content back to the top so the battle slots are visible.
            isUse = true;
            systemUIControl.topController.top.gameObject.SetActive(!isUse);
            colorImg.color = new Color32(0, 0, 0, 245);
            transContent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        }
    }

    public void EndUse(DeckUnitControl _deckUnitControl)
    {
        isUse = false;
        systemUIControl.topController.top.gameObject.SetActive(!isUse);
        colorImg.color = new Color32(0, 0, 0, 0);
        // The previously selected card becomes deckUnitControlUsed and the clicked slot becomes
        // the current card. ReplaceUnit then receives the waiting unit's id first and the slot's
        // id second, and only when the clicked card is a battle slot.
        deckUnitControlUsed = deckUnitControl;
        deckUnitControl = _deckUnitControl;
        if (_deckUnitControl is BattleUnitControl)
            dataManager.ReplaceUnit(deckUnitControlUsed.unitData.id, deckUnitControl.unitData.id);
        RefreshBattle();
    }

    public void OnClickCover()
    {
        RefreshBattle();
        isUse = false;
        collectDeckControl.DeckViewOnClickCover();
        deckUnitControl.DisActive();
        colorImg.color = new Color32(0, 0, 0, 0);
        goCover.SetActive(false);
        if (goChildCover != null) Destroy(goChildCover);
    }

    public void OnClick(DeckUnitControl _deckUnitControl)
    {
        deckUnitControlUsed = deckUnitControl;
        deckUnitControl = _deckUnitControl;
        colorImg.color = new Color32(0, 0, 0, 0);
        // Only a change of card deselects the earlier one, so a repeated click on the same card
        // does not call DisActive on it.
        if (deckUnitControlPrevious != _deckUnitControl)
        {
            deckUnitControlPrevious = _deckUnitControl;
            if (deckUnitControlUsed != null)
                deckUnitControlUsed.DisActive();
        }

        goCover.SetActive(true);
        // A zero-duration tween moves the probe to the card, and WaitMove reads the result one
        // frame later.
        goMove.transform.DOMove(deckUnitControl.gameObject.transform.position, 0f);
        StartCoroutine(WaitMove());
    }

    private IEnumerator WaitMove()
    {
        yield return new WaitForEndOfFrame();
        // Within one bgUnit (178) of either limit, the content scrolls one card height over 0.25
        // s. With maxClamp 600, a probe at 450 is past 422, so the content's y drops by 178.
        if (rectGoMove.anchoredPosition.y >= maxClamp - bgUnit)
        {
            transContent.GetComponent<RectTransform>().DOAnchorPosY(
                transContent.GetComponent<RectTransform>().anchoredPosition.y - bgUnit,
                0.25f);
        }

        if (rectGoMove.anchoredPosition.y <= minClamp + bgUnit)
        {
            transContent.GetComponent<RectTransform>().DOAnchorPosY(
                transContent.GetComponent<RectTransform>().anchoredPosition.y + bgUnit,
                0.25f);
        }
        
    }

    public void RefreshBattle()
    {
        goCover.SetActive(false);
        battleDeckControl.RefreshBattleDeck();
        collectDeckControl.gameObject.SetActive(true);
        collectDeckControl.RefreshBattleDeck();
        lockDeckControl.gameObject.SetActive(true);
        lockDeckControl.RefreshLock();
        // The top bar stays hidden while isUse is true.
        systemUIControl.topController.top.gameObject.SetActive(!isUse);
        scrollRect.vertical = true;
        if (goChildCover != null) Destroy(goChildCover);
    }

    public override void OnHide()
    {
        // Hiding deselects the cards and saves unit data before the base view hides.
        collectDeckControl.RefreshBattleDeck();
        battleDeckControl.RefreshUnitBattle();
        SingletonMono<DataManager>.instance.SaveUnitData();
        base.OnHide();
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.HomeView);
    }
}
