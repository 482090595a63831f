/*
 * Spawns a rider unit when its host unit dies, and until then mirrors the host's lighting
 * animation and draw order. Awake subscribes to the host's lighting and die events, and OnDestroy
 * removes them. When the host dies, enemy creation data are built from config records at the
 * host's level plus an offset, and the attached visual is hidden. A prefab is then instantiated
 * with network components and jumps to a landing point. Only after landing is its UnitControl
 * enabled, set up and added to the host's comrade list.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class AttachedUnitControl : MonoBehaviour
{
	[SerializeField]
	private Animator anim;

	[SerializeField]
	private int idUnit;

	[SerializeField]
	private int levelUnitPlus;

	[SerializeField]
	private UnitControl unitHost;

	[SerializeField]
	private Transform transCreateUnit;

	[SerializeField]
	private Transform transPosJumpBack;

	[SerializeField]
	private Renderer render;

	[SerializeField]
	private bool attachedUnitIsEnemy = true;

	private void Awake()
	{
		unitHost.unitLightingStateEvent += UnitHostLightingState;
		unitHost.unitDieEvent += UnitHostDie;
	}

	private void OnDestroy()
	{
		unitHost.unitLightingStateEvent -= UnitHostLightingState;
		unitHost.unitDieEvent -= UnitHostDie;
	}

	private void Update()
	{
		if (unitHost)
		{
			// Drawn one sorting step below the host so it renders behind it.
			render.sortingOrder = unitHost.render.sortingOrder - 1;
		}
	}

	private void UnitHostLightingState(bool isLighting)
	{
		anim.SetTrigger(isLighting ? "Lighting" : "EndLighting");
	}

	public void UnitHostDie()
	{
		string prefabPath = "CharacterPrefab/";
		// Only the enemy branch spawns anything; with attachedUnitIsEnemy false, host death has no
		// effect here.
		if (attachedUnitIsEnemy)
		{
			ConfigEnemyRecord record = ConfigManager.configEnemy.GetRecord(idUnit);
			prefabPath += record.prefab_name;
			// The level is the host's level plus levelUnitPlus; for example, host level 3 with
			// levelUnitPlus 2 reads the level-5 health and damage.
			ConfigEnemyLevelRecord configEnemyLevel = ConfigManager.configEnemyLevel.GetConfigEnemyLevel(idUnit, unitHost.dataCreateUnit.level + levelUnitPlus);
			DataCreateEnemy _dataCreateUnit = new DataCreateEnemy
			{
				id = record.id,
				totalHP = configEnemyLevel.health,
				damage = configEnemyLevel.damage,
				attackRange = record.attack_range,
				attack_range_2 = record.attack_range_2,
				attackSpeed = record.attack_speed,
				attack_speed_2 = record.attack_speed_2,
				speedMove = record.move_speed,
				zoneType = record.zone_type,
				listAttackZoneType = record.GetListTargetType(),
				isPlayer = false,
				posBase = unitHost.dataCreateUnit.posBase,
				posTargetBase = unitHost.posBase,
				listComradeUnit = unitHost.listUnitComrade,
				listTargetUnit = SingletonMono<PlayerControl>.instance.GetListUnit,
				checkPosXLeftRight = -1f,
				logicComrade = unitHost.logicComrade,
				logicEnemy = unitHost.logicEnemy,
				rangeAttackY = UnityEngine.Random.Range(record.minAttackRangeY, record.maxAttackRangeY),
				rangeDetectY = UnityEngine.Random.Range(record.minDetectRangeY, record.maxDetectRangeY),
				minTimeMove = record.minTimeMove,
				maxTimeMove = record.maxTimeMove,
				minTimeWait = record.minTimeWait,
				maxTimeWait = record.maxTimeWait,
				unitType = record.enemy_type,
				classType = record.class_type,
				attackType = record.attack_type,
				attackTargetType = record.attack_target_type,
				defendLost = record.defend_lost,
				rangeDetect = record.range_detect,
				prefabName = record.prefab_name,
				radiusEffect = record.radius_effect,
				nameAttackClipSFX = record.nameAttackClipSFX,
				nameDieClipSFX = record.nameDieClipSFX,
				isEnemy = true,
				level = unitHost.dataCreateUnit.level + levelUnitPlus,
				isMonster = unitHost.dataCreateUnit.isMonster
			};
			if (render)
			{
				render.gameObject.SetActive(false);
			}
			GameObject goUnit = UnityEngine.Object.Instantiate(Resources.Load(prefabPath, typeof(GameObject))) as GameObject;
			goUnit.AddComponent<UnitNetworkBehaviour>();
			PhotonView photonView = goUnit.AddComponent<PhotonView>();
			// A fresh view id is allocated so the spawned unit can be referenced over the network.
			photonView.viewID = PhotonNetwork.AllocateViewID();
			goUnit.transform.position = transCreateUnit.position;
			// The x scale is multiplied by the host's checkPosXLeftRight, so a value of -1 mirrors
			// the spawned unit.
			goUnit.transform.localScale = new Vector3(goUnit.transform.localScale.x * unitHost.checkPosXLeftRight, goUnit.transform.localScale.y, goUnit.transform.localScale.z);
			// The controller stays disabled during the jump so it cannot act before Setup runs.
			goUnit.GetComponent<UnitControl>().enabled = false;
			goUnit.transform.DOJump(transPosJumpBack.position, 0.5f, 1, 0.5f).OnComplete(delegate
			{
				UnitControl unitControl = goUnit.GetComponent<UnitControl>();
				unitControl.enabled = true;
				// Setup uses the landing position, not transCreateUnit.
				unitControl.Setup(_dataCreateUnit, goUnit.transform.position);
				unitHost.listUnitComrade.Add(unitControl);
			});
		}
	}
}
