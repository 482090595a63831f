/*
 * Drives the opponent's side of a battle on the local client. It keeps the opponent's LogicPlayer
 * and listens for its base running out of HP. When that happens it ends the mission with the left
 * side winning, shakes the camera and sets off the map's blocker effects one by one. It then moves
 * the ship back and shows the win dialog. Deploying forwards to that logic with the enemy circle
 * colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class OpponentControl : SingletonMono<OpponentControl>
{ 
    [SerializeField]
    private Color colorCircleEnemy;

    private LogicPlayer controlledLogic, enemyLogic;

    public void SetControlledLogic(LogicPlayer controlledLogic)
    {
        this.controlledLogic = controlledLogic;
        this.controlledLogic.baseHpEmptyEvent += BaseLoseAllHp;
    }
    public void SetLogicEnemy(LogicPlayer logicEnemy)
    {
        this.enemyLogic = logicEnemy;
    }

    public void UnitEnemyDie(int defendLost)
    {
      
    }

    public void MissionEnd(BattleResult btRs, bool isLeftWin)
    {
        MissionManager.instance.endMissionEvent -= MissionEnd;
        SingletonMono<IngameUIControl>.instance.MoveBackRectTopUIIngame();
        SingletonMono<PlayerControl>.instance.MoveBackBottomUIIngame();
    }

    #region OnBaseLoseAllHP
    public void BaseLoseAllHp()
    {
        // Unsubscribing first means this handler runs at most once per subscription, so the
        // mission cannot be ended twice from here.
        controlledLogic.baseHpEmptyEvent -= BaseLoseAllHp;

        MissionManager.instance.EndMission(BattleResult.WinLose, true);

        // Starting and stopping by name restarts the sequence instead of running two copies.
        StopCoroutine("PlayFXShip");
        StartCoroutine("PlayFXShip");
        Camera.main.DOShakePosition(6, new Vector3(0.06f, 0.02f), 6, 90, true);
    }

    private IEnumerator PlayFXShip()
    {
        foreach (FXExplosive fx in SingletonMono<MapInGameConfig>.instance.listFXBlocker)
        {
                yield return new WaitForSeconds(0.4f);

            fx.Explosive();
            SoundManager.instance.ExplosiveSFX();
        }
        // The end dialog opens only after the ship has moved back, 0.4 s after the last explosion.
        controlledLogic.MoveBackShip(()=> {
                MissionManager.instance.OnShowEndDialog(true);
            });
    } 
    #endregion

    public void DeployUnit(ConfigUnitRecord configUnit, DataCreateUnit dataCreateUnit, Vector3 posSpawn, int photonViewId, bool isHaveCircle = false)
    {
        controlledLogic.OnDeployUnit(configUnit.unit_type, configUnit.zone_type, SingletonMono<GameManager>.instance.CharacterFolderName + "/" + configUnit.prefab_name, dataCreateUnit, posSpawn, photonViewId, isHaveCircle, colorCircleEnemy);
    }

}
