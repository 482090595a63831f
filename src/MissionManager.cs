/*
 * Holds the match state and wiring shared by mission types: a static instance, the two LogicPlayer
 * sides, the loaded mission config, and the ship-arrival and end-of-mission events. Awake loads
 * the config for the current idMission according to mission type. Setup places the sides on
 * mirrored left and right scene transforms, and subclasses override the virtual hooks for
 * deployment, end dialogs and scoring. EndMission raises endMissionEvent at most once per battle.
 */
using System;
using System.Collections;
using UnityEngine;

public class MissionManager : Photon.PunBehaviour
{
    [SerializeField] protected Sprite[] arraySpriteAvatar;
    /// <summary>
    /// Reassigned in each Awake, so it refers to the most recently awakened manager.
    /// </summary>
    public static MissionManager instance;

    public event Action playerShipArrivedEvent;
    public event Action<BattleResult, bool> endMissionEvent;

    public bool isBattleEnd;

    protected IngameUIControl ingameUIControl;
    protected DialogManager dialogManager;
    protected SceneConfig sceneConfig;

    [SerializeField] protected LogicPlayer playerLogic;
    [SerializeField] protected LogicPlayer enemyLogic;

    public float cooldownMultiple = 1;

    /// <summary>
    /// Only one of these two is loaded, chosen by mission type in Awake.
    /// </summary>
    protected ConfigMissionRecord configMission;
    protected EventGameBotCampaignDetail configEventMission;

    protected void Awake()
    {
        instance = this;
        dialogManager = SingletonMono<DialogManager>.instance;

        sceneConfig = SingletonMono<SceneConfig>.instance;

        var missionType = SingletonMono<GameManager>.instance.missionType;
        switch (missionType)
        {
            case MissionType.EventCampaign:
                configEventMission = SingletonMono<EventGameManager>.instance.eventGameInfo.GetBotCampaignMission(SingletonMono<GameManager>.instance.idMission);
                break;

            // default is campaign
            default:
                configMission = ConfigManager.configMission.GetRecord(SingletonMono<GameManager>.instance.idMission);
                break;
        }
    }

    public virtual void Setup()
    {
        isBattleEnd = false;

        playerLogic.transTargetBase = sceneConfig.transRightBase;
        playerLogic.transPosSpawnUnit = sceneConfig.unitSpawnTransLeft;
        playerLogic.transSpawnShip = sceneConfig.transSpawnShipLeft;
        // The player spawns on the left and targets the right base, with its barrier at its own
        // left base. The enemy mirrors this.
        playerLogic.posBarrier = sceneConfig.transLeftBase.position;

        enemyLogic.transTargetBase = sceneConfig.transLeftBase;
        enemyLogic.transPosSpawnUnit = sceneConfig.unitSpawnTransRight;
        enemyLogic.transSpawnShip = sceneConfig.transSpawnShipRight;
        enemyLogic.posBarrier = sceneConfig.transRightBase.position;

        StartCoroutine("BlendAudioUp");
    }

    public virtual void SetConfigBotPVP(ConfigBotPvPRecord configBotPvP)
    {
    }

    IEnumerator BlendAudioUp()
    {
        // Waits until both sides together have at least four units. Then the mixer steps through
        // snapshots, reaching Danger 12.5 s later.
        yield return new WaitUntil(() => playerLogic.listUnit.Count + enemyLogic.listUnit.Count >= 4);
        yield return new WaitForSeconds(3.5f);
        SingletonMono<PartMixerManager>.instance.SetSnapShot("Tension");
        yield return new WaitForSeconds(4f);
        SingletonMono<PartMixerManager>.instance.SetSnapShot("Ambient");
        yield return new WaitForSeconds(3.5f);
        SingletonMono<PartMixerManager>.instance.SetSnapShot("Action");
        yield return new WaitForSeconds(1.5f);
        SingletonMono<PartMixerManager>.instance.SetSnapShot("Danger");
    }

    public void EndMission(BattleResult btResult, bool isLocalPlayerWin)
    {
        // Later calls are ignored, so end handlers and the result run only once.
        if (isBattleEnd)
            return;
        isBattleEnd = true;
        if (endMissionEvent != null)
            endMissionEvent(btResult, isLocalPlayerWin);
    }

    protected void OnPlayerShipArrived()
    {
        // The null check avoids invoking an event that has no subscribers.
        if (playerShipArrivedEvent != null)
            playerShipArrivedEvent();
    }

    public virtual void OnPlayerDeployUnit(int idUnit, int levelUnit, Vector3 posSpawn, int indexCard, Action<bool> callbackDeploy)
    {
    }

    public virtual void OnShowEndDialog(bool isLocalPlayerWin)
    {
    }

    public virtual void OnPlayerLoseScore(LogicPlayer logicScore)
    {
    }

    public virtual void OnPlayerCommanderActiveSkill()
    {
        // This is the only hook with default behaviour: it forwards to the player's commander.
        playerLogic.CommanderActiveSkill();
    }
}
