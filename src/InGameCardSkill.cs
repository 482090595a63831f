/*
 * Shows a defend-point value and lets the player trigger the commander skill once it is enabled.
 * Using it zeroes the player's defend points, notifies MissionManager and disables the button
 * again.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class InGameCardSkill : MonoBehaviour 
{
    public Text txtDefendPoint;
    PlayerControl playerControl;

    bool canUse;

    public GameObject goNoEnoughPoint;

    public void Setup(int defendPoint, PlayerControl playerControl)
    {
        this.playerControl = playerControl;
        txtDefendPoint.text = defendPoint.ToString();

        OnStatusSkill(false);
    }

    public void OnClickUse()
    {
        if (canUse)
        {
            playerControl.CurrentDefendPoint = 0;

            MissionManager.instance.OnPlayerCommanderActiveSkill();

            OnStatusSkill(false);
        }
    }
    public void OnStatusSkill(bool _isActive)
    {
        // The overlay is the inverse of the flag, so it is shown whenever the skill cannot be
        // used.
        canUse = _isActive;
        goNoEnoughPoint.SetActive(!_isActive);
    }
}
