/*
 * Drives the world map screen. It shows the current stage's mission nodes, keeps the PvP and event
 * buttons and their lock texts current, and leaves a trail of pooled dots behind a moving ship.
 * Start prepares the dot pool and builds the stage. OnChangeStage clears the dots, rebuilds the
 * stage and moves the camera to the highest active node. OnChangeView refreshes the locks and the
 * chest icon whenever the home view opens, and Update rewrites the event countdown every frame
 * while an event is active.
 */
using DG.Tweening;
using I2.Loc;
using PathologicalGames;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapController : SingletonMono<MapController>
{
    [SerializeField]
    private CameraPan cameraPan;
    /// <summary>
    /// One group per stage, indexed by currentStageView - 1, so stage 1 is element 0.
    /// </summary>
    public List<GroupMapNode> listGroupMapNode;
    private int smallestID;

    /// <summary>
    /// Node sprites by mission difficulty: difficulty 1 uses element 0, so every difficult value
    /// must lie between 1 and the array length.
    /// </summary>
    [SerializeField]
    private Sprite[] spriteNode;

    public RectTransform rectCenter;

    [SerializeField]
    private RectTransform rectContainer;

    /// <summary>
    /// PVP
    /// </summary>

    [SerializeField]
    private Button btnPVPMode;

    [SerializeField]
    private Text txtUnlockPVPMode;

    /// <summary>
    /// Event
    /// </summary>

    [SerializeField]
    private Button btnEvent;

    [SerializeField]
    private Text txtUnlockEvent;

    /// <summary>
    /// Optional PvP lock overlay. When it is not assigned, the PvP lock text is also left as it
    /// was.
    /// </summary>
    [SerializeField]
    private GameObject golock;


    /// <summary>
    /// Turned on in the home view when at least one multiplayer chest can be opened now.
    /// </summary>
    [SerializeField]
    private GameObject goImageNotify;

    /// <summary>
    /// Scratch value written by DateTime.TryParse for each chest checked.
    /// </summary>
    private DateTime timeCanOpenChest;

    /// <summary>
    /// The looping arrow bob on the newest mission node. SetupStage kills it before rebuilding, so
    /// only one runs at a time.
    /// </summary>
    private Tweener tween;

    /// <summary>
    /// Pool
    /// </summary>

    [SerializeField]
    private Transform transDot;

    /// <summary>
    /// Seconds between dots; countTime accumulates frame time toward it.
    /// </summary>
    [SerializeField]
    private float timeSpawn = 0.2f;

    private float countTime;

    [SerializeField]
    private SpawnPool poolDot;

    /// <summary>
    /// Ship x from the previous SpawnDot call, used to face the ship along its motion. It is shared
    /// by every ship passed in.
    /// </summary>
    private float posXprevious;
    private void Awake()
    {
        SingletonMono<ViewManager>.instance.ChangeViewEvent += OnChangeView;
        posXprevious = 0;
    }
    private void Start()
    {
        // The pool is created once per prefab name. With limitFIFO, the oldest dot is reused once
        // 100 are out, and cullDespawned false keeps despawned dots around.
        if (!poolDot.prefabPools.ContainsKey(transDot.name))
        {
            PrefabPool prefabPoolDot = new PrefabPool(transDot);
            prefabPoolDot.preloadAmount = 10;
            prefabPoolDot.limitAmount = 100;
            prefabPoolDot.limitInstances = true;
            prefabPoolDot.limitFIFO = true;
            prefabPoolDot.cullDespawned = false;

            poolDot.CreatePrefabPool(prefabPoolDot);
        }
        SetupStage();
    }
    private void Update()
    {
        // Runs every frame while an event is active and overwrites the COMING SOON text set in
        // OnChangeView.
        if (SingletonMono<EventGameManager>.instance.IsEventActived)
        {
            // Both times are parsed again each frame, and DateTime.Parse throws on a string it
            // cannot read.
            var timeStart = DateTime.Parse(SingletonMono<EventGameManager>.instance.eventGameInfo.event_time_start);
            var timeEnd = DateTime.Parse(SingletonMono<EventGameManager>.instance.eventGameInfo.event_time_end);
            // The level lock wins over timing: the text shows the needed level, and the button
            // keeps the state OnChangeView gave it.
            if (SingletonMono<EventGameManager>.instance.eventGameInfo.event_require_user_level > SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentLevel)
            {
                txtUnlockEvent.text = "Level " + SingletonMono<EventGameManager>.instance.eventGameInfo.event_require_user_level.ToString() + "\nor above";
            }
            else if (SingletonMono<GameTimestampManager>.instance.GetCurrentTime() < timeStart)
            {
                var timeRemain = timeStart - SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
                // A whole day or more shows as days only, so 2 days 3 hours gives 2d. Under a day,
                // the 0# format pads each part to two digits, so 1 h 5 min 9 s gives 01:05:09.
                string timeRemainString = Mathf.Floor(timeRemain.Days) > 0 ? string.Format("{0}d", Mathf.Floor(timeRemain.Days)) : string.Format("{00:0#;00}", Mathf.Floor(timeRemain.Hours)) + ":" + string.Format("{00:0#;00}", timeRemain.Minutes) + ":" + string.Format("{00:0#;00}", timeRemain.Seconds);
                txtUnlockEvent.text = "Starts in:\n" + timeRemainString;
                btnEvent.interactable = false;
            }
            else
            {
                // Once the event has started, the button is enabled and the text counts down to
                // event_time_end.
                var timeRemain = timeEnd - SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
                string timeRemainString = Mathf.Floor(timeRemain.Days) > 0 ? string.Format("{0}d", Mathf.Floor(timeRemain.Days)) : string.Format("{00:0#;00}", Mathf.Floor(timeRemain.Hours)) + ":" + string.Format("{00:0#;00}", timeRemain.Minutes) + ":" + string.Format("{00:0#;00}", timeRemain.Seconds);
                txtUnlockEvent.text = "Ends in:\n" + timeRemainString;
                btnEvent.interactable = true;
            }

           
        }
    }
    private void OnDestroy()
    {
        SingletonMono<ViewManager>.instance.ChangeViewEvent -= OnChangeView;
        // Also removed here in case the object is destroyed while the home view is showing and
        // still subscribed.
        LocalizationManager.OnLocalizeEvent -= OnLocalizedLanguageEvent;
    }
    /// <summary>
    /// On change view event
    /// </summary>
    /// <param name="_viewIndex"></param>
    private void OnChangeView(ViewIndex _viewIndex)
    {
        if (_viewIndex == ViewIndex.HomeView)
        {
            // The language listener is added when the home view is shown and removed on any other
            // view.
            LocalizationManager.OnLocalizeEvent += OnLocalizedLanguageEvent;

            // The PvP button and lock overlay use the same rule: unlocked once the player level
            // reaches levelUnlockPVP.
            btnPVPMode.interactable = SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentLevel >= ConfigManager.configDefault.levelUnlockPVP;
            if (golock)
            {
                golock.SetActive(SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentLevel < ConfigManager.configDefault.levelUnlockPVP);
                txtUnlockPVPMode.text = ScriptLocalization.Get("KEY_UI_14") + ConfigManager.configDefault.levelUnlockPVP;
            }

            // The event button needs an active event and a player level of at least
            // event_require_user_level.
            btnEvent.interactable = SingletonMono<EventGameManager>.instance.IsEventActived && !(SingletonMono<EventGameManager>.instance.eventGameInfo.event_require_user_level > SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentLevel);
            txtUnlockEvent.text = "COMING\nSOON";
            goImageNotify.SetActive(false);

            if (SingletonMono<DataManager>.instance.PlayerData.playerMultiPlayerData.chestRewardMultiPlayData.listChestReward != null)
            {
                for (var i = 0; i < SingletonMono<DataManager>.instance.PlayerData.playerMultiPlayerData.chestRewardMultiPlayData.listChestReward.Count; i++)
                {
                    if (SingletonMono<DataManager>.instance.PlayerData.playerMultiPlayerData.chestRewardMultiPlayData.listChestReward[i].isHaveChest)
                    {

                        // A timeCanOpen string that cannot be parsed counts as the current time,
                        // so that chest counts as ready.
                        if (!DateTime.TryParse(SingletonMono<DataManager>.instance.PlayerData.playerMultiPlayerData.chestRewardMultiPlayData.listChestReward[i].timeCanOpen, out timeCanOpenChest))
                        {
                            timeCanOpenChest = SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
                        }
                        // Any one ready chest turns the icon on; later chests never turn it off.
                        if (timeCanOpenChest <= SingletonMono<GameTimestampManager>.instance.GetCurrentTime())
                        {
                            goImageNotify.SetActive(true);
                        }

                    }
                }
            }
        }
        else
        {
            LocalizationManager.OnLocalizeEvent -= OnLocalizedLanguageEvent;
        }
    }
    /// <summary>
    /// On localize language
    /// </summary>
    private void OnLocalizedLanguageEvent()
    {
        txtUnlockPVPMode.text = ScriptLocalization.Get("KEY_UI_14") + ConfigManager.configDefault.levelUnlockPVP;
    }
    /// <summary>
    /// Set camera position
    /// </summary>
    public void SetCameraPosition()
    {
        // The camera goes to the active node with the highest id. With no active node, it is not
        // moved.
        var listMapActive = new List<MapNodeControl>();
        listGroupMapNode[SingletonMono<DataManager>.instance.PlayerData.playerMissionData.currentStageView - 1].listMapNode.ForEach(node =>
        {
            if (node.gameObject.activeSelf)
            {
                listMapActive.Add(node);
            }
        });

        listMapActive.Sort((a, b) =>
        {
            return b.id.CompareTo(a.id);
        });

        if (listMapActive.Count > 0)
        {

            cameraPan.SetCameraPos(listMapActive[0].transform.localPosition.x, listMapActive[0].transform.localPosition.y);
        }
    }
    /// <summary>
    /// On change Stage
    /// </summary>
    public void OnChangeStage()
    {
        // Dots from the old stage are cleared and the spawn timer is reset before the new stage is
        // built.
        poolDot.DespawnAll();
        countTime = 0;
        SetupStage();
        SetCameraPosition();
    }
    /// <summary>
    /// Setup stage view in world map
    /// </summary>
    private void SetupStage()
    {
        if (tween != null)
        {
            tween.Kill();
            tween = null;
        }

        //setup stage active
        listGroupMapNode.ForEach(group => { group.stageObject.SetActive(false); });
        // Only the current stage's group stays visible.
        listGroupMapNode[SingletonMono<DataManager>.instance.PlayerData.playerMissionData.currentStageView - 1].stageObject.SetActive(true);

        //setup node stage active
        var currentNewMission = SingletonMono<DataManager>.instance.PlayerData.playerMissionData.GetNewMissionInStage(SingletonMono<DataManager>.instance.PlayerData.playerMissionData.currentStageView);

        foreach (var node in listGroupMapNode[SingletonMono<DataManager>.instance.PlayerData.playerMissionData.currentStageView - 1].listMapNode)
        {
            // A new-mission value of 0 shows every node. Otherwise nodes up to it are shown: 5
            // shows nodes 1 to 5 and hides 6 onward, and node 5 gets the ship and the arrow.
            if (node.id > currentNewMission && currentNewMission != 0)
            {
                node.gameObject.SetActive(false);
            }
            else if (node.id <= currentNewMission || currentNewMission == 0)
            {
                node.gameObject.SetActive(true);
                int difficult = ConfigManager.configMission.GetRecord(node.id).difficult;
                node.imgNode.sprite = spriteNode[difficult - 1];
                if (node.id == currentNewMission)
                {
                    node.ActiveShipMove();
                    Transform transArrow = node.transform.Find("Content/3dCanvas/btnMap");
                    // Only the first matching node gets the tween, since tween is no longer null
                    // after it. The arrow bobs between y 0.5 and 0.75 every half second, looping
                    // forever.
                    if (transArrow != null && tween == null)
                    {
                        transArrow.localPosition = new Vector2(0, .5f);
                        tween = transArrow.DOLocalMoveY(.75f, .5f).SetLoops(-1, LoopType.Yoyo);
                    }
                }
            }
        }
    }
    /// <summary>
    /// On playing PVP
    /// </summary>
    public void OnPlayingPVP()
    {
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.PVPInfoView);
    }
    /// <summary>
    /// On playing Event
    /// </summary>
    public void OnOpenEvent()
    {
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.EventView);
    }
    /// <summary>
    /// Daily login
    /// </summary>
    public void OnOpenDailyLogin()
    {
        // If no record exists for the current login day count, the dialog opens without a
        // parameter.
        var daily = ConfigManager.configDailyLogin.GetRecord(SingletonMono<DataManager>.instance.PlayerData.playerDailyLoginData.numberDayLogin);
        if (daily != null)
            SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.DailyLoginDialog, new DailyLoginDialogParam { configDailyLogin = daily });
        else
            SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.DailyLoginDialog);
    }
    /// <summary>
    /// poolingDot
    /// </summary>
    /// <param name="shipTrans"></param>
    public void SpawnDot(Transform shipTrans)
    {
        if (shipTrans.gameObject.activeInHierarchy)
        {
            // Time.deltaTime is added on each call, so when called once per frame a dot appears
            // about every timeSpawn seconds. At 0.2 s and 60 fps, that is every 12th call.
            countTime += Time.deltaTime;
            if (countTime >= timeSpawn)
            {
                countTime = 0;
                poolDot.Spawn(transDot, shipTrans.position, Quaternion.identity);
            }
            // Moving right or standing still keeps a positive x scale; moving left mirrors the
            // ship.
            if ((shipTrans.position.x - posXprevious) >= 0)
            {
                shipTrans.localScale = new Vector3(Mathf.Abs(shipTrans.localScale.x), shipTrans.localScale.y, shipTrans.localScale.z);
            }
            else
            {
                shipTrans.localScale = new Vector3(Mathf.Abs(shipTrans.localScale.x) * -1, shipTrans.localScale.y, shipTrans.localScale.z);
            }
            posXprevious = shipTrans.position.x;
        }
    }
    public void CompleteSpawnDot(Transform shipTrans)
    {
        if (shipTrans.gameObject.activeInHierarchy)
        {
            // Clears every dot in the pool, not only this ship's, and does so only if the ship is
            // active.
            poolDot.DespawnAll();
            countTime = 0;
        }
    }
}
