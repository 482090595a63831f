/*
 * Runs a fixed sequence of tutorial steps loaded from a config asset. Each step record picks its
 * handler from listTutorialEvent by index, and that handler is invoked when the step becomes
 * current. InitData builds the step list and starts the chain, CheckNextStep advances the index
 * and invokes the next handler, and OnNextStep first clears the overlay through TutorialUI. Many
 * handlers wait in coroutines for a scene, view, dialog or game event and then call OnNextStep
 * themselves, while others only show a dialog and leave advancing to callers of the public
 * OnNextStep. Handlers read currentTutorialStep, so they must run while their own step is current,
 * and after the last step the manager destroys its own GameObject.
 */
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;
using Firebase.Analytics;

public class TutorialManager : SingletonMono<TutorialManager>
{
    [SerializeField]
    TutorialUI tutorialUI;
    [SerializeField]
    GameObject goBlockClick;
    [Space]
    [Header("List Tutorial Event callback")]
    public List<TutorialEvent> listTutorialEvent;

    ConfigTutorial configTutorial;
    /// <summary>
    /// Built once in InitData; currentTutorialStep is the entry whose description, name and
    /// gameObjectReference the running handler reads.
    /// </summary>
    List<TutorialStepData> listTutorialStepData;
    TutorialStepData currentTutorialStep;
    
    /// <summary>
    /// InitData sets this to -1 so the first increment in CheckNextStep lands on step 0.
    /// </summary>
    int currentIndexStep = 0;
    
    /// <summary>
    /// Raised by Step12 before mission 2 starts and lowered in CoroutineStep12 once QuestView is
    /// the current view.
    /// </summary>
    public bool isBackQuestView = false;

    void Awake()
    {
    }

    IEnumerator Start()
    {
        // The as-cast gives null when the asset is missing or of another type; InitData runs only
        // after a non-null value.
        configTutorial = Resources.Load("DataTable/ConfigTutorial", typeof(ScriptableObject)) as ConfigTutorial;
        while (configTutorial == null)
        {
            yield return null;
        }
        InitData();
    }

    void InitData()
    {
        currentIndexStep = -1;
        listTutorialStepData = new List<TutorialStepData>();
        // Names and descriptions are resolved through the localization table once here and stored
        // as plain strings.
        foreach (ConfigTutorialRecord configRecord in configTutorial.listStepConfig)
        {
            listTutorialStepData.Add(new TutorialStepData()
            {
                id = configRecord.id,
                stepName = ScriptLocalization.Get(configRecord.stepName),
                stepDescription = ScriptLocalization.Get(configRecord.stepDescription),
                gameObjectReference = configRecord.gameObjectReference,
                stepAction = listTutorialEvent[configRecord.indexStepAction],
            });
        }

        CheckNextStep();
    }
    void CheckNextStep()
    {
        // Example: right after InitData the index goes from -1 to 0, so the first analytics event
        // reports step 0 and listTutorialStepData[0] runs.
        currentIndexStep++;

        // Analytics is logged only for steps 0 through 8; later steps advance without an event.
        if (currentIndexStep <= 8)
        {
            FirebaseAnalytics.LogEvent(
                "Tutorial",
                "tutorialStep",
                currentIndexStep);
        }

        // Reaching the count means every step has run; with 20 records, index 20 ends the
        // tutorial.
        if (currentIndexStep >= listTutorialStepData.Count)
        {
            OnEndTutorial();
            return;
        }
        currentTutorialStep = listTutorialStepData[currentIndexStep];

        // The handler runs inside this call, so a handler that calls OnNextStep directly, as the
        // skip paths of Step17 to Step19 do, enters the next step before returning.
        currentTutorialStep.stepAction.Invoke();
    }


    private void OnEndTutorial()
    {
        // Destroying the object also stops every coroutine this component started.
        Destroy(gameObject);
    }

    #region Event Stage
    #region Step 0
    public void Step0()
    {
        GameManager.instance.PlayMission(1);
        // MissionManager.instance is polled because mission 1 is only starting here and the
        // singleton is null until it exists.
        StartCoroutine("WaitChangeInGameScene");
    }

    IEnumerator WaitChangeInGameScene()
    {
        while (MissionManager.instance == null)
        {
            yield return null;
        }

        MissionManager.instance.playerShipArrivedEvent += ShipArrive;
    }

    void ShipArrive()
    {
        // Freezes the game on arrival and unsubscribes so this runs once, then disables pause,
        // makes the player immortal and shows the step's dialog.
        Time.timeScale = 0;
        MissionManager.instance.playerShipArrivedEvent -= ShipArrive;
        IngameUIControl.instance.DisableBtnPause();
        PlayerControl.instance.IsImmortal = true;
        tutorialUI.SetTalkDialog(currentTutorialStep.stepDescription);
    }
    #endregion

    #region Step 1
    public void Step1()
    {
        PlayerControl.instance.DisableAttackAndDefensePointGO();
        PlayerControl.instance.DisableDefenseCards();
        PlayerControl.instance.DisableSkillCards();
        // Time must run again before CoroutineStep1, because its WaitForSeconds uses scaled time
        // and would never finish at timeScale 0.
        Time.timeScale = 1;
        StartCoroutine("CoroutineStep1");
    }

    IEnumerator CoroutineStep1()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.2f);
        InGameUnitButton igUnitBtn = FindObjectOfType<InGameUnitButton>();
        // Takes the first sibling of whichever unit button is found, so the tap target is always
        // the first slot of that row, not the button FindObjectOfType happened to return.
        Transform firstChild = igUnitBtn.transform.parent.GetChild(0);
        firstChild.GetComponent<InGameUnitButton>().ClearCooldownInTutorial();
        Vector3 posTap = firstChild.position;
        tutorialUI.SetTapTutorial(posTap, currentTutorialStep.stepDescription);
        PlayerControl.instance.deployUnitEvent += PlayerDeployUnit;
        // Player attack points are set to 4 and the enemy's attack point and cost cap to 0 before
        // freezing; the game stays frozen until the player's deploy raises deployUnitEvent.
        PlayerControl.instance.CurrentAttackPoint = 4;
        PlayerControl.instance.CurrentAttackPointProcess = 4;
        EnemyTroopControl.instance.currentAttackPoint = 0;
        EnemyTroopControl.instance.maxCostAttack = 0;
        Time.timeScale = 0;
    }

    void PlayerDeployUnit()
    {
        // Unsubscribing first means a second deploy cannot advance again.
        PlayerControl.instance.deployUnitEvent -= PlayerDeployUnit;
        Time.timeScale = 1;
        OnNextStep();
    }
    #endregion

    #region Step 2
    public void Step2()
    {
        StartCoroutine("CoroutineStep2");
    }

    IEnumerator CoroutineStep2()
    {
        // GameObject.Find returns only active objects, so gameObjectReference must name an object
        // already active in the hierarchy.
        GameObject attackPointGo = GameObject.Find(currentTutorialStep.gameObjectReference);
        attackPointGo.SetActive(true);
        // The 2 s wait is in scaled time; then the game freezes and a clone of the object is
        // handed to the talk dialog as its transChildName.
        yield return new WaitForSeconds(2f);
        Time.timeScale = 0;
        GameObject goHighlight = Instantiate(attackPointGo);
        tutorialUI.SetTalkDialog(currentTutorialStep.stepDescription, currentTutorialStep.stepName, goHighlight.transform);
    }
    #endregion

    #region Step 3
    public void Step3()
    {
        Time.timeScale = 1;
        // Subscribing before the enemies spawn ensures the first kill is caught.
        PlayerControl.instance.enemyDie += EnemyDie;
        StartCoroutine("CoroutineStep3DropEnemy");
    }

    IEnumerator CoroutineStep3DropEnemy()
    {
        yield return new WaitForSeconds(3f);
        // After a 3 s scaled-time wait, config record 21 is deployed three times at Vector3.zero,
        // one per frame.
        ConfigEnemyRecord cfEnemy =  ConfigManager.configEnemy.GetRecord(21);
        for (int i = 0; i < 3; i++)
        {
            EnemyTroopControl.instance.DeployUnit(cfEnemy, Vector3.zero, 1, 1, false);
            yield return new WaitForEndOfFrame();
        }
    }

    void EnemyDie()
    {
        // Only the first death counts; defense points are set to 5 and the defense-point highlight
        // runs the same way as CoroutineStep2.
        PlayerControl.instance.enemyDie -= EnemyDie;
        PlayerControl.instance.CurrentDefendPoint = 5;
        StartCoroutine("CoroutineStep3");
    }

    IEnumerator CoroutineStep3()
    {
        GameObject defensePointGO = GameObject.Find(currentTutorialStep.gameObjectReference);
        defensePointGO.SetActive(true);
        yield return new WaitForSeconds(2f);
        Time.timeScale = 0;
        GameObject goHighlight = Instantiate(defensePointGO);
        tutorialUI.SetTalkDialog(currentTutorialStep.stepDescription, currentTutorialStep.stepName, goHighlight.transform);
    }
    #endregion

    #region Step 4
    public void Step4()
    {
        // Unlike the other dialogs, this one passes isShowContent true and no highlight transform.
        tutorialUI.SetTalkDialog(currentTutorialStep.stepDescription, currentTutorialStep.stepName, null, true);
    }
    #endregion

    #region Step 5
    public void Step5()
    {
        StartCoroutine("CoroutineStep5");
    }

    IEnumerator CoroutineStep5()
    {
        GameObject goDeckContent = GameObject.Find(currentTutorialStep.gameObjectReference);
        // Children are activated before searching because FindObjectsOfType skips inactive
        // objects.
        foreach (Transform child in goDeckContent.transform)
        {
            child.gameObject.SetActive(true);
        }
        InGameUnitButton[] arrayUnitBtn = FindObjectsOfType<InGameUnitButton>();
        List<InGameUnitButton> listBtn = arrayUnitBtn.ToList();
        // The first button whose unit class is Fence becomes the only deployable one; every other
        // button stays blocked until PlayerDeploySpell restores them all.
        InGameUnitButton thunderBtn = listBtn.Find(btn => btn.configUnit.class_type == ClassType.Fence);
        thunderBtn.ClearCooldownInTutorial();
        listBtn.ForEach(btn =>
        {
            if (btn != thunderBtn)
            {
                btn.IsCanDeploy = false;
            }
        });
        yield return new WaitForEndOfFrame();
        // The end-of-frame wait comes before the button position is read for the drag start.
        Vector3 posStartDrag = thunderBtn.transform.position;
        Vector3 posEndDrag = Vector3.zero;
        // Up to 10 extra random picks look for an enemy inside the attack zone; with no enemy or
        // no enemy in the zone the drag points 50 units up, e.g. start (100, 40, 0) gives end
        // (100, 90, 0).
        UnitControl unitControl = HelperMethods.GetRandomObjectInList(EnemyTroopControl.instance.GetListUnit);
        if (unitControl)
        {
            for (int i = 0; i < 10; i++)
            {
                if (unitControl.IsInAttackZone)
                {
                    break;
                }
                unitControl = HelperMethods.GetRandomObjectInList(EnemyTroopControl.instance.GetListUnit);
            }
            if (unitControl.IsInAttackZone)
            {
                // The hit point is converted to screen space to match the button position used as
                // the drag start.
                posEndDrag = Camera.main.WorldToScreenPoint(unitControl.transHit.position);
            }
            else
            {
                posEndDrag = posStartDrag + Vector3.up * 50;
            }
        }
        else
        {
            posEndDrag = posStartDrag + Vector3.up * 50;
        }
        tutorialUI.SetDrag(posStartDrag, posEndDrag);
        // The next deploy of any kind raises deployUnitEvent and ends this step.
        PlayerControl.instance.deployUnitEvent += PlayerDeploySpell;
    }

    void PlayerDeploySpell()
    {
        PlayerControl.instance.deployUnitEvent -= PlayerDeploySpell;
        // Resumes time, lets every button deploy again and zeroes the enemy's attack point and cap
        // once more.
        Time.timeScale = 1;
        InGameUnitButton[] arrayUnitBtn = FindObjectsOfType<InGameUnitButton>();
        Array.ForEach(arrayUnitBtn, btn =>
        {
            btn.IsCanDeploy = true;
        });
        EnemyTroopControl.instance.currentAttackPoint = 0;
        EnemyTroopControl.instance.maxCostAttack = 0;
        OnNextStep();
    }
    #endregion

    #region Step 6
    public void Step6()
    {
        StartCoroutine("CoroutineStep6");
    }

    IEnumerator CoroutineStep6()
    {
        // WaitUntil is checked every frame regardless of timeScale, so this wait finishes even
        // while the game is frozen.
        yield return new WaitUntil(() => ViewManager.instance.CurrentView is HomeView);
        tutorialUI.SetTalkDialog(currentTutorialStep.stepDescription);
    }
    #endregion

    #region Step 7
    public void Step7()
    {
        DialogManager.instance.ShowDialog(DialogIndex.EnterNameDialog);
        StartCoroutine("CoroutineStep7");
    }

    IEnumerator CoroutineStep7()
    {
        // The 1 s delay comes before NumberDialogShow is polled, so a count of zero during that
        // first second does not advance; tutorial data is saved only after every dialog has
        // closed.
        yield return new WaitForSeconds(1f);
        yield return new WaitUntil(() => DialogManager.instance.NumberDialogShow <= 0);
        DataManager.instance.SaveTutorialData();
        OnNextStep();
    }
    #endregion

    #region Step 8
    public void Step8()
    {
        // Same wait as Step7 after the daily-login check, but without saving.
        BootLoaderManager.instance.CheckDailyLogin();
        StartCoroutine("CoroutineStep8");
    }

    IEnumerator CoroutineStep8()
    {
        yield return new WaitForSeconds(1f);
        yield return new WaitUntil(() => DialogManager.instance.NumberDialogShow <= 0);
        OnNextStep();
    }
    #endregion

    #region Step 9
    public void Step9()
    {
        tutorialUI.SetTalkDialog(currentTutorialStep.stepDescription);
    }
    #endregion

    #region Step 10
    public void Step10()
    {
        // Stopping first keeps one pending BlockClick, so only one delayed callback fires and the
        // blocker covers input for 0.5 s before the tap target appears.
        StopCoroutine("BlockClick");
        StartCoroutine("BlockClick", (Action)(() =>
        {
            // This target comes from a fixed hierarchy path rather than gameObjectReference, and
            // its world position is converted to screen space.
            GameObject goMapRef = GameObject.Find("MapController/GroupMapNode/Stage_1/mapNode (1)/Content/3dCanvas/btnMap");
            Vector3 posRef = Camera.main.WorldToScreenPoint(goMapRef.transform.position);
            RectTransform rtMap = goMapRef.GetComponent<RectTransform>();
            // The size is scaled by 156.25, e.g. a sizeDelta of 1×1 becomes 156.25×156.25.
            tutorialUI.SetTapBlock(posRef, rtMap.sizeDelta * 156.25f, currentTutorialStep.stepDescription, currentIndexStep);
        }));
    }
    #endregion

    #region Step 11
    public void Step11()
    {
        // Opens the mission 2 dialog and, after the blocker, highlights its gameObjectReference
        // target using the RectTransform position directly.
        DialogManager.instance.ShowDialog(DialogIndex.PlayMissionDialog, new PlayMissionDialogParam()
        {
            mission_id = 2
        });
        StopCoroutine("BlockClick");
        StartCoroutine("BlockClick", (Action)(() =>
        {
            GameObject goPlayMissionRef = GameObject.Find(currentTutorialStep.gameObjectReference);
            RectTransform rtPlayMission = goPlayMissionRef.GetComponent<RectTransform>();
            tutorialUI.SetTapBlock(rtPlayMission.position, rtPlayMission.sizeDelta, currentTutorialStep.stepDescription, currentIndexStep);
        }));
    }
    #endregion

    #region Step 12
    public void Step12()
    {
        // Two coroutines run in parallel: one subscribes to ship arrival once MissionManager
        // exists, the other waits for QuestView to highlight its back target.
        isBackQuestView = true;
        DialogManager.instance.HideAllDialog();
        GameManager.instance.PlayMission(2);

        StartCoroutine("WaitChangeInGameSceneStep12");
        StartCoroutine("CoroutineStep12");
    }

    IEnumerator CoroutineStep12()
    {
        yield return new WaitUntil(() => ViewManager.instance.CurrentView is QuestView);
        isBackQuestView = false;
        yield return new WaitForEndOfFrame();
        StopCoroutine("BlockClick");
        StartCoroutine("BlockClick", (Action)(() =>
        {
            GameObject goBackRef = GameObject.Find(currentTutorialStep.gameObjectReference);
            RectTransform rtBtnBack = goBackRef.GetComponent<RectTransform>();
            tutorialUI.SetTapBlock(rtBtnBack.position, rtBtnBack.sizeDelta, currentTutorialStep.stepDescription, currentIndexStep);
        }));
    }

    IEnumerator WaitChangeInGameSceneStep12()
    {
        while (MissionManager.instance == null)
        {
            yield return null;
        }

        MissionManager.instance.playerShipArrivedEvent += ShipArriveStep12;
    }

    /// <summary>
    /// Unlike ShipArrive, time is not frozen and no dialog is shown.
    /// </summary>
    void ShipArriveStep12()
    {
        MissionManager.instance.playerShipArrivedEvent -= ShipArriveStep12;
        IngameUIControl.instance.DisableBtnPause();
        PlayerControl.instance.IsImmortal = true;
    }
    #endregion

    #region Step 13
    public void Step13()
    {
        // The fixed path requires QuestView open with that quest entry active, since Find returns
        // only active objects.
        GameObject goRewardQuestRef = GameObject.Find("UIRoot/ViewManager/QuestView(Clone)/AnimationContainer/Content/Background/Content/Middle/mainQuestTab/Right/prefabQuestUI(Clone)");
        PrefabQuestUI prefabQuest = goRewardQuestRef.GetComponent<PrefabQuestUI>();
        prefabQuest.RewardQuest();

        StartCoroutine("CoroutineStep13");
    }

    IEnumerator CoroutineStep13()
    {
        yield return new WaitForEndOfFrame();
        StopCoroutine("BlockClick");
        StartCoroutine("BlockClick", (Action)(() =>
        {
            GameObject goNextChapterRef = GameObject.Find(currentTutorialStep.gameObjectReference);
            RectTransform rtBtnNextChapter = goNextChapterRef.GetComponent<RectTransform>();
            // The target is enlarged 1.5×, e.g. 200×80 becomes 300×120.
            tutorialUI.SetTapBlock(rtBtnNextChapter.position, rtBtnNextChapter.sizeDelta * 1.5f, currentTutorialStep.stepDescription, currentIndexStep);
        }));
    }

    #endregion

    #region Step 14
    public void Step14()
    {
        // The one-frame wait in CoroutineStep14 comes after the view switch, before the gacha
        // target is searched.
        ViewManager.instance.SwitchView(ViewIndex.HomeView);
        StartCoroutine("CoroutineStep14");
    }

    IEnumerator CoroutineStep14()
    {
        yield return new WaitForEndOfFrame();
        StopCoroutine("BlockClick");
        StartCoroutine("BlockClick", (Action)(() =>
        {
            GameObject btnGachaMenu = GameObject.Find(currentTutorialStep.gameObjectReference);
            RectTransform rtBtnGacha = btnGachaMenu.GetComponent<RectTransform>();
            tutorialUI.SetTapBlock(rtBtnGacha.position, rtBtnGacha.sizeDelta, currentTutorialStep.stepDescription, currentIndexStep);
        }));
    }

    #endregion

    #region Step 15
    public void Step15()
    {
        ViewManager.instance.SwitchView(ViewIndex.GachaView);
        StartCoroutine("CoroutineStep15");
    }

    IEnumerator CoroutineStep15()
    {
        yield return new WaitForEndOfFrame();
        StopCoroutine("BlockClick");
        StartCoroutine("BlockClick", (Action)(() =>
        {
            GameObject btnOpenChest = GameObject.Find(currentTutorialStep.gameObjectReference);
            RectTransform rtBtnChest = btnOpenChest.GetComponent<RectTransform>();
            tutorialUI.SetTapBlock(rtBtnChest.position, rtBtnChest.sizeDelta, currentTutorialStep.stepDescription, currentIndexStep);
        }));
    }

    #endregion

    #region Step 16
    public void Step16()
    {
        // Opens the chest through a fixed path; CoroutineStep16 then waits until the home view is
        // current.
        GameObject goOpenChest = GameObject.Find("UIRoot/ViewManager/GachaView(Clone)/AnimationContainer/Content/Container/Chest(Clone)");
        ChestControl chestControl = goOpenChest.GetComponent<ChestControl>();
        chestControl.OpenChest();
        StartCoroutine("CoroutineStep16");
    }

    IEnumerator CoroutineStep16()
    {
        yield return new WaitUntil(() => ViewManager.instance.CurrentView is HomeView);
        yield return new WaitForEndOfFrame();
        // The highlight is shown only when an available unit has isNewCard; otherwise the step is
        // skipped at once.
        if (DataManager.instance.PlayerListUnitData.listUnitAvailable.Exists(unit => unit.isNewCard))
        {
            StopCoroutine("BlockClick");
            StartCoroutine("BlockClick", (Action)(() =>
            {
                GameObject goRef = GameObject.Find(currentTutorialStep.gameObjectReference);
                RectTransform rtBtn = goRef.GetComponent<RectTransform>();
                tutorialUI.SetTapBlock(rtBtn.position, rtBtn.sizeDelta, currentTutorialStep.stepDescription, currentIndexStep);
            }));
        }
        else
        {
            OnNextStep();
        }

    }
    #endregion

    #region Step 17
    public void Step17()
    {
        // The same new-card check chooses between opening the deck view and skipping.
        if (DataManager.instance.PlayerListUnitData.listUnitAvailable.Exists(unit => unit.isNewCard))
        {
            ViewManager.instance.SwitchView(ViewIndex.DeckView);
            StartCoroutine("CoroutineStep17");
        }
        else
        {
            OnNextStep();
        }
    }

    IEnumerator CoroutineStep17()
    {
        // Waits 0.5 s of scaled time; if the reference is still missing the step is skipped.
        yield return new WaitForSeconds(0.5f);
        GameObject goRef = GameObject.Find(currentTutorialStep.gameObjectReference);
        if (goRef != null)
        {
            StopCoroutine("BlockClick");
            StartCoroutine("BlockClick", (Action)(() =>
            {
                // goRef is captured here, and its RectTransform is read only when the callback
                // runs after the blocker.
                RectTransform rtBtn = goRef.GetComponent<RectTransform>();
                tutorialUI.SetTapBlock(rtBtn.position, rtBtn.sizeDelta * 1.5f, currentTutorialStep.stepDescription, currentIndexStep);
            }));
        }
        else
        {
            OnNextStep();
        }
    }
    #endregion

    #region Step 18
    public void Step18()
    {
        // Clicks the collected unit entry if present, otherwise skips; CoroutineStep18 then
        // highlights gameObjectReference or skips if that is absent.
        GameObject btnUnitCollect = GameObject.Find("UIRoot/ViewManager/DeckView(Clone)/AnimationContainer/Content/Scroll/Viewport/Content/CollectDeck(Clone)/CollectUnit(Clone)");
        if (btnUnitCollect != null)
        {
            CollectUnitControl collectUnitControl = btnUnitCollect.GetComponent<CollectUnitControl>();
            collectUnitControl.OnClick();
            StartCoroutine("CoroutineStep18");
        }
        else
        {
            OnNextStep();
        }
    }

    IEnumerator CoroutineStep18()
    {
        GameObject goRef = GameObject.Find(currentTutorialStep.gameObjectReference);
        if (goRef != null)
        {
            yield return new WaitForEndOfFrame();
            StopCoroutine("BlockClick");
            StartCoroutine("BlockClick", (Action)(() =>
            {
                RectTransform rtBtn = goRef.GetComponent<RectTransform>();
                tutorialUI.SetTapBlock(rtBtn.position, rtBtn.sizeDelta, currentTutorialStep.stepDescription, currentIndexStep);
            }));
        }
        else
        {
            OnNextStep();
        }
    }
    #endregion

    #region Step 19
    public void Step19()
    {
        GameObject btnUnitCollect = GameObject.Find("UIRoot/ViewManager/DeckView(Clone)/AnimationContainer/Content/Scroll/Viewport/Content/CollectDeck(Clone)/CollectUnit(Clone)");
        if (btnUnitCollect != null)
        {
            CollectUnitControl collectUnitControl = btnUnitCollect.GetComponent<CollectUnitControl>();
            collectUnitControl.OnUse();
            // Both branches advance; OnUse runs only when the entry exists.
            OnNextStep();
        }
        else
        {
            OnNextStep();
        }
    }
    #endregion
    #endregion
    public void OnNextStep()
    {
        // Every overlay widget is hidden before the next handler shows its own.
        tutorialUI.NextStep();
        CheckNextStep();
    }

    /// <summary>
    /// Shows the blocker for 0.5 s of scaled time, then hides it and runs the callback; at
    /// timeScale 0 this wait does not finish.
    /// </summary>
    IEnumerator BlockClick(Action callback)
    {
        goBlockClick.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        goBlockClick.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }
}
