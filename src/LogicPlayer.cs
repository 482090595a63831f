/*
 * Tracks one side's base health, HUD texts and deployed units during a battle, and spawns and
 * flies in that side's commander ship. Damage enters through OnTakeDamage, which hands it to the
 * cached LogicPlayerNetworkBehaviour; OnRPCTakeDamage then applies it through the CurrentBaseHP
 * setter, which raises the damage and empty-base events, tweens the HP bar and fades the stored
 * outlines. SetupBaseHP should run before any damage, since until then totalBaseHP is zero and the
 * fill ratio divides by zero. SetupCommander needs transSpawnShip set first.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LogicPlayer : MonoBehaviour
{
    public Transform transShipCommander;
    public List<UnitControl> listUnit = new List<UnitControl>();
    /// <summary>
    /// Stays null until SetColorOutline runs, which is why OnRPCTakeDamage checks it before fading.
    /// </summary>
    protected List<GroupSpriteOutline> listGroupSpOutline = null;
    [SerializeField] protected Color colorOutline;
    [SerializeField] protected Image imgBaseHP;
    [SerializeField] protected Text txtPlayerName;
    [SerializeField] protected Text txtPlayerLevel;
    [SerializeField] protected Text txtPlayerHP;
    [SerializeField] protected int currentBaseHP;
    [SerializeField] protected int totalBaseHP;
    public Image imgPlayerAvatar;
    [System.NonSerialized] public Transform transTargetBase = null;
    [System.NonSerialized] public Transform transPosSpawnUnit;
    [System.NonSerialized] public CommanderControl commander;
    [System.NonSerialized] public Transform transSpawnShip;
    protected bool isImmortal = false;
    private int score = 0;

    [SerializeField] protected Vector3 commanderScaleValue;
    public Vector3 posBarrier;
    public float minYSpawn = -2.6f, maxYSpawn = -1.8f;
    public bool isPlayer;
    [HideInInspector]
    public bool isMoveDone = false;
    protected Transform transMoveEndShip;
    protected LogicPlayerNetworkBehaviour networkBehaviour;

    protected DG.Tweening.Tweener twrHpBar;

    public event System.Action baseHpEmptyEvent, baseOnDamageEvent;
    public event System.Action<int> enemyDieEvent;

    public virtual int Score { get => score; set => score = value; }

    public int TotalHP { get => totalBaseHP; }

    public virtual int CurrentBaseHP
    {
        get { return currentBaseHP; }
        set
        {
            // The damage event fires before the immortality check, so a hit that immortality then
            // blocks still raises it.
            if (value < currentBaseHP)
            {
                if (baseOnDamageEvent != null)
                    baseOnDamageEvent();
            }
            // With immortality on, every assignment is ignored once HP is at or below a fifth of
            // the total, heals included: total 100 gives a floor of 20, so HP 21 hit for 16 drops
            // to 5 and then stays there.
            if (isImmortal && currentBaseHP <= TotalHP / 5) return;
            currentBaseHP = value;
            if (twrHpBar != null)
            {
                // Killing the running tween keeps two fill tweens from fighting over the bar.
                twrHpBar.Kill();
            }
            // The bar eases to the current ratio over 0.2 s, e.g. 30 of 120 HP gives a fill of
            // 0.25.
            twrHpBar = imgBaseHP.DOFillAmount((float)currentBaseHP / totalBaseHP, 0.2f).SetEase(Ease.Linear);

            txtPlayerHP.text = currentBaseHP <= 0 ? "0" : "" + currentBaseHP;
            // This fires on every assignment that leaves HP at zero or below, not only the first
            // one.
            if (currentBaseHP <= 0 && baseHpEmptyEvent != null)
                baseHpEmptyEvent();
        }
    }

    protected void Awake()
    {
        networkBehaviour = GetComponent<LogicPlayerNetworkBehaviour>();
    }

    public void SetImmortal()
    {
        isImmortal = true;
    }

    public virtual void SetupBaseHP(int health)
    {
        // totalBaseHP is assigned before the setter runs, so the setter tweens to a full bar; a
        // new value below the old current HP also raises the damage event.
        imgBaseHP.fillAmount = 1.0f;
        CurrentBaseHP = totalBaseHP = health;
    }

    public virtual void LoseOneShield() { }
    public virtual void WinOneShield() { }

    public virtual void CommanderActiveSkill()
    {
        commander.OnCommanderAttackSkillCard();
    }

    public void SetupCommander(LogicPlayer enemyLogic, ConfigWeaponRecord configWeapon, ConfigWeaponLevelRecord configWeaponLevel, int commanderViewID, float scaleFactor = 1.0f)
    {
        transShipCommander = Instantiate(Resources.Load("Ingame/ShipCommanderLeft", typeof(Transform))) as Transform;
        transShipCommander.position = transSpawnShip.position;
        Transform cmdCtrlTrans = Instantiate(Resources.Load("Ingame/CommanderControl", typeof(Transform)), transShipCommander, false) as Transform;
        // The caller supplies the view ID so this commander's PhotonView uses that ID rather than
        // a default.
        cmdCtrlTrans.GetComponent<PhotonView>().viewID = commanderViewID;
        cmdCtrlTrans.localScale = commanderScaleValue;

        DataCreateWeapon data = new DataCreateWeapon()
        {
            id = configWeapon.id,
            damage = configWeaponLevel.damage,
            rangeAttack = configWeapon.range,
            rateOfFire = configWeapon.rate_of_fire,
            radiusEffect = configWeapon.radius_effect,
            clipSize = configWeapon.clip_size,
            reloadTime = configWeapon.reload_time,
            bulletSpeed = configWeapon.bullet_speed,
            isLeft = isPlayer
        };

        commander = cmdCtrlTrans.GetComponent<CommanderControl>();
        commander.Setup(this, enemyLogic, data, transShipCommander.GetComponent<ShipCommanderControl>());
        commander.posBarrier = posBarrier;

        ShipCommanderControl shipCommander = transShipCommander.GetComponent<ShipCommanderControl>();
        SetColorOutline(shipCommander.listPlayerBlock);
        // Only x is scaled, so a scaleFactor of -1 flips the ship horizontally while keeping its
        // height.
        transShipCommander.localScale = new Vector3(transShipCommander.localScale.x * scaleFactor, transShipCommander.localScale.y, transShipCommander.localScale.z);

        // Both locals are captured by the tween callbacks; the arrival animation plays once when
        // elapsed time reaches timePlayAnim, and never if that exceeds the 2 s move, because
        // OnUpdate stops when the tween completes.
        float timer = 0f;
        bool isAnimWaveStart = false;
        transMoveEndShip = isPlayer ? SingletonMono<SceneConfig>.instance.transMoveEndShipLeft : SingletonMono<SceneConfig>.instance.transMoveEndShipRight;
        transShipCommander.DOMove(transMoveEndShip.position, 2f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            isMoveDone = true;
        })
        .OnUpdate(() =>
        {
            timer += Time.deltaTime;
            if (timer >= shipCommander.timePlayAnim && !isAnimWaveStart)
            {
                isAnimWaveStart = true;
                shipCommander.PlayAnimShipArrive();
            }
        });
    }

    public void SetPlayerAvatar(Sprite spriteAvatar)
    {
        imgPlayerAvatar.sprite = spriteAvatar;
    }

    public void SetPlayerName(string playerName, int playerLevel = 0)
    {
        txtPlayerName.text = playerName;
        // Levels are padded to two digits after the localized prefix, so 7 shows as "07"; a level
        // of 0 or less leaves the text empty.
        txtPlayerLevel.text = playerLevel > 0 ? $"{I2.Loc.ScriptLocalization.Get("KEY_UI_4")} {playerLevel:00}" : string.Empty;
    }

    /// <summary>
    /// Raises the events without touching HP, which lets the subclass setter reuse them.
    /// </summary>
    public void BaseOnDamageEvent()
    {
        if (baseOnDamageEvent != null)
            baseOnDamageEvent();
    }

    public void InvokeBaseHpEnemyEmptyEvent()
    {
        if (baseHpEmptyEvent != null)
            baseHpEmptyEvent();
    }


    public void SetEnemyColorOutline()
    {
        SetColorOutline(SingletonMono<MapInGameConfig>.instance.listEnemyBlock);
    }

    public void SetColorOutline(List<GroupSpriteOutline> _listGroupSpOutline)
    {
        // The list is kept so OnRPCTakeDamage can fade the same sprites later.
        listGroupSpOutline = _listGroupSpOutline;
        foreach (var item in listGroupSpOutline)
        {
            foreach (var sp in item.listSpOutline)
            {
                sp.SetColor(colorOutline);
            }
        }
    }

    public void MoveBackShip(System.Action callback)
    {
        // Only x returns to the spawn point, over 3 s; y and z keep their current values.
        transShipCommander.DOMoveX(transSpawnShip.position.x, 3f).SetEase(Ease.InSine).OnComplete(() =>
        {
            if (callback != null) callback();
        });
    }

    public void OnTakeDamage(int _damage)
    {
        // Does not change HP itself; the network behaviour is expected to route the damage back to
        // OnRPCTakeDamage.
        if (MissionManager.instance.isBattleEnd) return;
        networkBehaviour.OnBaseTakeDamage(_damage);
    }

    public void OnRPCTakeDamage(int _damage)
    {
        // Goes through the setter so events and the bar update; the outlines fade even when
        // immortality blocked the change.
        CurrentBaseHP -= _damage;
        if (listGroupSpOutline == null) return;
        foreach (var item in listGroupSpOutline)
        {
            foreach (var sp in item.listSpOutline)
            {
                sp.Fade();
            }
        }
    }

    public void OnDeployUnit(UnitType unitType, ZoneType zoneType, string prefabName, DataCreateUnit dataCreateUnit, Vector3 _posSpawn, int idPhotonView = -1, bool isHaveCircle = false, Color? colorCircle = null)
    {
        GameObject go = Instantiate(Resources.Load(prefabName, typeof(GameObject))) as GameObject;
        go.AddComponent<UnitNetworkBehaviour>();
        PhotonView pv = go.AddComponent<PhotonView>();
        // A negative ID leaves the PhotonView's default view ID unchanged.
        if (idPhotonView >= 0)
            pv.viewID = idPhotonView;

        UnitControl ctrl = go.GetComponent<UnitControl>();
        ctrl.Setup(dataCreateUnit, _posSpawn);
        if (isHaveCircle) ctrl.SetCircle(colorCircle);
        // Units are only added here; nothing in this class removes them.
        listUnit.Add(ctrl);
    }

    public void UnitDie(int unitDefendLose)
    {
        if (enemyDieEvent != null) enemyDieEvent(unitDefendLose);
    }
}
