/*
 * Manages the local player's side of a battle: the deck of unit cards and two point pools. Attack
 * points regenerate over time; defend points are earned when enemy units die. It also plays the
 * end sequence when the player's base is destroyed. Start builds one card per owned unit and fills
 * both pools from config. Every 0.1 s, Update adds to a fractional attack progress at a rate taken
 * from a timed schedule, and each time progress passes the next whole number one attack point is
 * added. Every change updates the counters, fill bars, blinking alert tweens and card
 * affordability.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;

public class PlayerControl : SingletonMono<PlayerControl>
{
    [SerializeField]
    private Color colorCirclePlayer;

    public event System.Action deployUnitEvent;
    public event System.Action enemyDie;
    private CameraPanIngame camPanIngame;

    public GameObject prefabUIDragAndDrop;
    public GameObject goCardSkill;
    public InGameCardSkill cardSkillContent;
    [SerializeField]
    private GameObject goAttackPoint, goDefensePoint;
    public Transform containerUIDeck;

    public UnityEngine.UI.Image imgAttackPointProcess, imgDefendPointProcess;

    public Text txtCurrentAttackPoint, txtCurrentDefendPoint;
    Tweener twrAttackPointImg, twrDefendPointImg;
    [SerializeField]
    private Color attackPointAlertColor;
    [SerializeField]
    public Color defendPointAlertColor;
    
    /// <summary>
    /// dicPlayerUnit maps prefab name to prefab, and dicSpriteUnit maps sprite name to sprite;
    /// Dictionary.Add throws on a repeated name.
    /// </summary>
    Dictionary<string, GameObject> dicPlayerUnit = new Dictionary<string, GameObject>();
    Dictionary<string, Sprite> dicSpriteUnit = new Dictionary<string, Sprite>();
    [SerializeField]
    private int currentAttackPoint;
    [SerializeField]
    private int currentDefendPoint;
    int maxCostDefend, maxCostAttack;
    /// <summary>
    /// currentAttackPointProcess is progress measured in points, for example 3.4 means 3 points
    /// plus 40% toward the fourth. time counts toward the next 0.1 s tick. processIncrementEachTime
    /// is the progress added per tick and stays 0 until the first schedule entry is reached.
    /// </summary>
    private float currentAttackPointProcess, time, processIncrementEachTime;
    /// <summary>
    /// countTimeElixir is the index of the next schedule entry to apply; timeStart is the seconds
    /// accumulated in Update.
    /// </summary>
    private int countTimeElixir = 0;
    private float timeStart = 0;

    /// <summary>
    /// Write-only: setting false does nothing, so immortality cannot be turned off through this
    /// property.
    /// </summary>
    public bool IsImmortal
    {
        set
        {
            if (value)
            {
                playerLogic.SetImmortal();
            }
        }
    }
    List<InGameUnitButton> listUnitButton = new List<InGameUnitButton>();
    List<TimeElixir> listTimeElixir = new List<TimeElixir>();
    private LogicPlayer playerLogic, enemyLogic;

    public List<UnitControl> GetListUnit
    {
        get
        {
            return playerLogic.listUnit;
        }
    }

    public int CurrentAttackPoint {
        get
        {
            return currentAttackPoint;
        }
        set
        {
            // Spending lowers progress by the same amount, which keeps the fractional part. For
            // example, with progress 3.4 and 3 points, spending 2 leaves progress 1.4 and 1 point.
            if (value < currentAttackPoint)
            {
                CurrentAttackPointProcess -= currentAttackPoint - value;
            }
            // Clamped to 0..maxCostAttack; the attack fill bar follows the progress, not this
            // value.
            currentAttackPoint = Mathf.Clamp(value, 0, maxCostAttack);

            txtCurrentAttackPoint.text = currentAttackPoint.ToString();
            foreach (InGameUnitButton inGameBtn in listUnitButton)
            {
                // Only attack cards recheck affordability against this pool.
                if (inGameBtn.isUnitAttack)
                {
                    inGameBtn.CheckAttackPoint(currentAttackPoint);
                }
            }
        }
    }
    public int CurrentDefendPoint
    {
        get
        {
            return currentDefendPoint;
        }
        set
        {
            currentDefendPoint = value;
            if (currentDefendPoint < 0)
            {
                currentDefendPoint = 0;
            }
            // At the cap, the skill card is enabled and the defend bar starts blinking. An attack
            // blink already running is restarted from white so both loops begin together.
            if (currentDefendPoint >= maxCostDefend)
            {
                currentDefendPoint = maxCostDefend;
                cardSkillContent.OnStatusSkill(true);

                if (twrDefendPointImg == null)
                {
                    twrDefendPointImg = imgDefendPointProcess.DOColor(defendPointAlertColor, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

                    if (twrAttackPointImg != null)
                    {
                        twrAttackPointImg.Kill(false);
                        imgAttackPointProcess.color = Color.white;
                        twrAttackPointImg = imgAttackPointProcess.DOColor(attackPointAlertColor, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                    }
                }
            }
            else
            {
                // Below the cap, the skill card is disabled and any defend blink is stopped, with
                // the colour reset.
                cardSkillContent.OnStatusSkill(false);
                if (twrDefendPointImg != null)
                {
                    twrDefendPointImg.Kill(false);
                    twrDefendPointImg = null;
                    imgDefendPointProcess.color = Color.white;
                }
            }
            txtCurrentDefendPoint.text = currentDefendPoint.ToString();

            // For example, 3 of 10 gives a fill of 0.3.
            imgDefendPointProcess.fillAmount = (float)currentDefendPoint / maxCostDefend;

            foreach (InGameUnitButton inGameBtn in listUnitButton)
            {
                if (!inGameBtn.isUnitAttack)
                {
                    inGameBtn.CheckDefendPoint(currentDefendPoint);

                }
            }
        }
    }

    public float CurrentAttackPointProcess
    {
        get
        {
            return currentAttackPointProcess;
        }
        set
        {
            // With the attack pool full, any increase is thrown away: the value is not stored and
            // the bar blinks instead. Decreases still go through. For example, with a cap of 10,
            // 10 points and progress 10.0, a tick of 0.05 is ignored, so no eleventh point can
            // come.
            if (CurrentAttackPoint >= maxCostAttack)
            {
                if (value > currentAttackPointProcess)
                {

                    if (twrAttackPointImg == null)
                    {
                        twrAttackPointImg = imgAttackPointProcess.DOColor(attackPointAlertColor, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                        if (twrDefendPointImg != null)
                        {
                            twrDefendPointImg.Kill(false);
                            imgDefendPointProcess.color = Color.white;
                            twrDefendPointImg = imgDefendPointProcess.DOColor(defendPointAlertColor, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                        }
                    }

                    return;
                }
            }
            // Any change that is accepted stops the attack blink and resets its colour.
            if (twrAttackPointImg != null)
            {
                twrAttackPointImg.Kill(false);
                twrAttackPointImg = null;
                imgAttackPointProcess.color = Color.white;
            }
            currentAttackPointProcess = value;
            // For example, progress 4.5 with a cap of 10 fills 0.45, so the bar shows the partial
            // point.
            imgAttackPointProcess.fillAmount = currentAttackPointProcess / maxCostAttack;
        }
    }

    private void Awake()
    {
        camPanIngame = Camera.main.GetComponent<CameraPanIngame>();
        Sprite[] listSprite = Resources.LoadAll<Sprite>("Image/Character");
        for (int i = 0; i < listSprite.Length; i++)
        {
            dicSpriteUnit.Add(listSprite[i].name, listSprite[i]);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Runs once per owned unit, in the order of the player's current unit list.
        foreach (UnitData unitData in SingletonMono<DataManager>.instance.PlayerListUnitData.ListPlayerCurrentUnit)
        {
            ConfigUnitRecord configUnit = ConfigManager.configUnit.GetRecord(unitData.id);
            dicPlayerUnit.Add(configUnit.prefab_name, Resources.Load(SingletonMono<GameManager>.instance.CharacterFolderName + "/" + configUnit.prefab_name, typeof(GameObject)) as GameObject);

            //pre instant unit
            GameObject goUnit = Instantiate(Resources.Load(SingletonMono<GameManager>.instance.CharacterFolderName + "/" + configUnit.prefab_name, typeof(GameObject))) as GameObject;
            Destroy(goUnit);

            GameObject go = Instantiate(prefabUIDragAndDrop, containerUIDeck, false);
            // card_image_name must match a sprite name loaded in Awake, or the indexer throws
            // KeyNotFoundException.
            go.GetComponent<InGameUnitButton>().Setup(configUnit, unitData, dicSpriteUnit[configUnit.card_image_name]);

            listUnitButton.Add(go.GetComponent<InGameUnitButton>());
        }
        listTimeElixir = ConfigManager.configDefault.GetListRecoverElixir();
        // The caps are read before the setters below, because those setters clamp to the caps and
        // divide by them.
        maxCostAttack = ConfigManager.configDefault.maxCostAttack;
        maxCostDefend = ConfigManager.configDefault.maxCostDefend;
        CurrentAttackPoint = ConfigManager.configDefault.costAttackDefault;
        CurrentDefendPoint = ConfigManager.configDefault.costDefendDefault;
        // Progress starts equal to the point count, meaning no fraction toward the next point.
        CurrentAttackPointProcess = CurrentAttackPoint;

        cardSkillContent.Setup(maxCostDefend, this);
    }

    private void Update()
    {
        timeStart += Time.deltaTime;

        // Schedule entries are used in list order, at most one per frame, once timeStart reaches
        // each entry's timeStart.
        if (countTimeElixir < listTimeElixir.Count)
        {
            if (timeStart >= listTimeElixir[countTimeElixir].timeStart)
            {
                // The rate is progress per 0.1 s tick, so one point takes recoverElixir seconds.
                // For example, recoverElixir 2 gives 0.05 per tick, or 20 ticks per point, before
                // cooldownMultiple scales it.
                processIncrementEachTime = 1f / listTimeElixir[countTimeElixir].recoverElixir * 0.1f;
                countTimeElixir++;
            }
        }

        time += Time.deltaTime;
        // The reset drops any overshoot, so there is at most one tick per frame.
        if (time >= 0.1f)
        {
            time = 0;

            CurrentAttackPointProcess += processIncrementEachTime * MissionManager.instance.cooldownMultiple;
            // A point is added when progress reaches points + 1. For example, 3 points and
            // progress 4.02 become 4 points. Only one point is added per tick.
            if (CurrentAttackPointProcess >= CurrentAttackPoint + 1)
            {
                CurrentAttackPoint++;
            }
        }
    }

    public void SetLogicPlayer(LogicPlayer logicPlayer)
    {
        this.playerLogic = logicPlayer;
        playerLogic.baseHpEmptyEvent += PlayerBaseLoseAllHP;
    }
    public void SetLogicEnemy(LogicPlayer logicEnemy)
    {
        this.enemyLogic = logicEnemy;
        this.enemyLogic.enemyDieEvent += UnitEnemyDie;
    }

    /// <summary>
    /// Raises enemyDie, then adds the defeated unit's defend value to the pool unless the commander
    /// is in free fight.
    /// </summary>
    public void UnitEnemyDie(int defendLost)
    {
        if (enemyDie != null)
        {
            enemyDie();
        }
        if (!playerLogic.commander.isFreeFight)
            CurrentDefendPoint += defendLost;
    }

    #region OnPlayerBaseLose
    private void PlayerBaseLoseAllHP()
    {
        // Unsubscribing first keeps the mission from being ended twice by this handler.
        playerLogic.baseHpEmptyEvent -= PlayerBaseLoseAllHP;
        MissionManager.instance.EndMission(BattleResult.WinLose, false);

        StopCoroutine("PlayFXShip");
        StartCoroutine("PlayFXShip");
        Camera.main.DOShakePosition(6, new Vector3(0.06f, 0.02f), 6, 90, true);
    }

    private IEnumerator PlayFXShip()
    {
        foreach (FXExplosive fx in SingletonMono<MapInGameConfig>.instance.listFXShip)
        {
            yield return new WaitForSeconds(0.4f);

            fx.Explosive();
            SoundManager.instance.ExplosiveSFX();
        }

        // Adds an extra half-second pause after the last explosion before the ship moves back.
        yield return new WaitForSeconds(0.5f);
       
        playerLogic.MoveBackShip(()=> {
                MissionManager.instance.OnShowEndDialog(false);
            });
    }
    #endregion

    public void SubtractPoint(ConfigUnitRecord configUnit)
    {
        // Any type other than Attack is charged to the defend pool; both setters clamp at 0.
        if (configUnit.unit_type == UnitType.Attack)
        {
            CurrentAttackPoint -= configUnit.attack_cost;
        }
        else
        {
            CurrentDefendPoint -= configUnit.defend_cost;
        }
    }

    public void DeployUnit(ConfigUnitRecord configUnit, DataCreateUnit dataCreateUnit, Vector3 posSpawn, int photonViewId, bool isHaveCircle = false)
    {
        // The quest is logged and deployUnitEvent is raised before the unit is created.
        QuestController.instance.LogQuest(new QuestActionPlayCardData { questActionType = QuestActionType.PlayCard, configUnitDeploy = configUnit });
        if (deployUnitEvent != null)
        {
            deployUnitEvent();
        }
        playerLogic.OnDeployUnit(configUnit.unit_type, configUnit.zone_type, SingletonMono<GameManager>.instance.CharacterFolderName + "/" + configUnit.prefab_name, dataCreateUnit, posSpawn, photonViewId, isHaveCircle, colorCirclePlayer);
    }

    public RectTransform rectBotUiIngame;
    public void MoveBottomUIIngame()
    {
        // Slides the bottom panel to y 0 over 0.2 s; MoveBackBottomUIIngame slides it to -250.
        rectBotUiIngame.DOAnchorPosY(0, 0.2f);
    }
    public void MoveBackBottomUIIngame()
    {
        rectBotUiIngame.DOAnchorPosY(-250, 0.2f);
    }
    public void MissionEnd(BattleResult btRs, bool isLeftWin)
    {
        MissionManager.instance.endMissionEvent -= MissionEnd;
        SingletonMono<IngameUIControl>.instance.MoveBackRectTopUIIngame();
        MoveBackBottomUIIngame();
    }
    #region Scenario
    /// <summary>
    /// Hides only Defense cards; ReActiveAll shows every card and both point displays again, but
    /// leaves goCardSkill as it is.
    /// </summary>
    public void DisableDefenseCards()
    {
        foreach (InGameUnitButton inGameBtn in listUnitButton)
        {
            if (inGameBtn.configUnit.unit_type == UnitType.Defense)
                inGameBtn.gameObject.SetActive(false);
        }
    }

    public void DisableAttackAndDefensePointGO()
    {
        goAttackPoint.SetActive(false);
        goDefensePoint.SetActive(false);
    }
    public void DisableSkillCards()
    {
        goCardSkill.SetActive(false);
    }
    public void ReActiveAll()
    {
        goAttackPoint.SetActive(true);
        goDefensePoint.SetActive(true);

        listUnitButton.ForEach(btn =>
        {
            btn.gameObject.SetActive(true);
        });
    }
    #endregion

    public void ReActiveAllUIAfterRejoinPVP()
    {
        foreach (InGameUnitButton inGameBtn in listUnitButton)
        {
            // Clears the cooldown flag on every card.
            inGameBtn.IsCooldowning = false;
        }
    }
}
