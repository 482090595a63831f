/*
 * A deploy button for one unit in battle. Setup fills it from a unit config and the unit's save
 * data, and CheckAttackPoint or CheckDefendPoint then set whether the player has enough points. A
 * successful deploy starts a cooldown, which Update counts down. A drag-blocking overlay is shown
 * while the unit is cooling down or short of points, and each setter works out that overlay from
 * both flags. Attack units have drag and drop disabled and deploy at Vector3.zero, while defend
 * units have the button made non-interactable and deploy at a position passed in.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameUnitButton : MonoBehaviour 
{
    public GameObject goBlockMultiTouch;

    public GameObject goBlockDragging;
    public GameObject goNotEnoughPoint;

    public Image imgUnit;
    public Image imgCooldown;

    public Text txtPointCost;
    public Text txtLevel;

    public Button btnDeploy;
    public UiDragAndDrop uiDragAndDrop;

    public int indexUnit;

    public ConfigUnitRecord configUnit;

    UnitData unitData;

    float timeCooldown = 0;

    bool isCooldowning;

    /// <summary>
    /// Write-only. False always blocks dragging. True lifts the block only when there is no
    /// cooldown and there are enough points, so it never clears a block that another state still
    /// needs.
    /// </summary>
    public bool IsCanDeploy
    {
        set
        {
            if (!value)
            {
                goBlockDragging.SetActive(true);
            }
            else
            {
                if (!isCooldowning && isEnoughPoint)
                {
                    goBlockDragging.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Setting true blocks dragging. Setting false unblocks only when there are enough points,
    /// otherwise the existing block stays.
    /// </summary>
    public bool IsCooldowning
    {
        get { return isCooldowning; }
        set
        {
            isCooldowning = value;
            if (isCooldowning)
            {
                goBlockDragging.SetActive(true);
            }
            else
            {
                if (isEnoughPoint)
                {
                    goBlockDragging.SetActive(false);
                }
            }
        }
    }

    MissionManager missionManager;

    bool isEnoughPoint;
    public bool IsEnoughPoint
    {
        set
        {
            // Returning early on an unchanged value skips the overlay updates. Because the field
            // starts false, the IsEnoughPoint = false in Setup returns here without touching
            // either overlay.
            if (isEnoughPoint == value)
                return;
            
            isEnoughPoint = value;
            
            goNotEnoughPoint.SetActive(!isEnoughPoint);
            
            if (isEnoughPoint)
            {
                if (!isCooldowning)
                {
                    goBlockDragging.SetActive(false);
                }
                else
                {
                    goBlockDragging.SetActive(true);
                }
            }
            else
            {
                goBlockDragging.SetActive(true);
            }
        }
    }

    public bool isUnitAttack;

    public void Setup(ConfigUnitRecord _configUnit, UnitData _unitData, Sprite _spriteUnit)
    {
        goBlockMultiTouch.SetActive(false);

        configUnit = _configUnit;
        
        // Runs before the type-specific setup, so a freshly set-up button starts cooling down
        // whenever deploy_time is above zero.
        CoolDown();

        if(uiDragAndDrop)
        {
            uiDragAndDrop.SetInfo(configUnit.class_type, configUnit.radius_effect);
        }

        unitData = _unitData;

        missionManager = MissionManager.instance;

        if (configUnit.unit_type == UnitType.Attack)
        {
            txtPointCost.color = new Color32(195, 97, 5, 255);
            isUnitAttack = true;

            if (uiDragAndDrop) uiDragAndDrop.enabled = false;
        }
        else
        {
            txtPointCost.color = new Color32(0, 91, 178, 255);
            isUnitAttack = false;

            btnDeploy.interactable = false;

            if (uiDragAndDrop) uiDragAndDrop.enabled = true;
        }

        // Attack units show attack_cost and every other type shows defend_cost, matching the check
        // that CheckAttackPoint or CheckDefendPoint performs.
        txtPointCost.text = configUnit.unit_type == UnitType.Attack ? configUnit.attack_cost.ToString() : configUnit.defend_cost.ToString();

        txtLevel.text = I2.Loc.ScriptLocalization.Get("KEY_UI_19") + " " + unitData.currentLevel.ToString("00");

        imgUnit.sprite = _spriteUnit;

        imgCooldown.fillAmount = 0;

        IsEnoughPoint = false;

        // For example, a unit with id 3 gets indexUnit 3000, which is passed to every
        // OnPlayerDeployUnit call.
        indexUnit = _unitData.id * 1000;
    }

    public void DeployUnitAttack()
    {
        if (MissionManager.instance.isBattleEnd)
            return;

        if (isCooldowning)
            return;
        
        // Sets the field rather than the property, so a second call returns at the guard above
        // until the callback runs, while the overlays stay as they are. goBlockMultiTouch blocks
        // touches in the meantime.
        isCooldowning = true;

        goBlockMultiTouch.SetActive(true);

        
        MissionManager.instance.OnPlayerDeployUnit(configUnit.id, unitData.currentLevel, Vector3.zero, indexUnit, 
            (bool success) =>
            {
                goBlockMultiTouch.SetActive(false);
                
                if (success)
                {
                    CoolDown();
                }
                else
                {
                    // A failed deploy clears the flag through the property, which lifts the drag
                    // block again if there are enough points.
                    IsCooldowning = false;
                }
            });
    }
    public void DeployUnitDefend(Vector3 posDeploy)
    {
        if (MissionManager.instance.isBattleEnd)
            return;

        if (isCooldowning)
            return;

        isCooldowning = true;

        goBlockMultiTouch.SetActive(true);


        MissionManager.instance.OnPlayerDeployUnit(configUnit.id, unitData.currentLevel, posDeploy, indexUnit,
            (bool success) =>
            {
                goBlockMultiTouch.SetActive(false);

                if (success)
                {
                    CoolDown();
                }
                else
                {
                    IsCooldowning = false;
                }
            });
    }

    /// <summary>
    /// A deploy_time of zero or less leaves timeCooldown at or below zero, so Update does nothing
    /// and the unit is ready at once.
    /// </summary>
    void CoolDown()
    {
        timeCooldown = configUnit.deploy_time;

        if (configUnit.deploy_time > 0)
        {
            IsCooldowning = true;
        }
        else
        {
            IsCooldowning = false;
        }
    }
    public void CheckAttackPoint(int _currentAttackPoint)
    {
        // For example, with attack_cost 5, four points gives false and five points gives true.
        IsEnoughPoint = _currentAttackPoint >= configUnit.attack_cost;
    }
    public void CheckDefendPoint(int _currentDefendPoint)
    {
        IsEnoughPoint = _currentDefendPoint >= configUnit.defend_cost;
    }
    
    private void Update()
    {
        if (timeCooldown <= 0)
            return;

        // cooldownMultiple scales the countdown. With deploy_time 10 and a multiplier of 2, the
        // cooldown lasts 5 real seconds, and at timeCooldown 5 the fill is 0.5, falling toward 0.
        timeCooldown -= Time.deltaTime * MissionManager.instance.cooldownMultiple;
        imgCooldown.fillAmount = timeCooldown/configUnit.deploy_time;

        if (timeCooldown <= 0)
        {
            IsCooldowning = false;
            if (!isEnoughPoint)
            {
                goNotEnoughPoint.SetActive(true);
            }
            else
            {
                goNotEnoughPoint.SetActive(false);
            }
        }
        else
        {
            // While the cooldown runs, the not-enough-point overlay stays on whatever the point
            // count is.
            goNotEnoughPoint.SetActive(true);
        }
    }

    public void ClearCooldownInTutorial()
    {
        // Clears the timer, the cooldown and the point check together, so the button can be used
        // at once however many points the player has.
        timeCooldown = 0;
        IsCooldowning = false;
        IsEnoughPoint = true;
        imgCooldown.fillAmount = 0;
    }
}
