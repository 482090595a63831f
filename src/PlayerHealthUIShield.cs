/*
 * Shows a base's shield icon and plays its break or win animation, using blue triggers when
 * isShieldPlayer is set and red otherwise. Setup positions the icon and sets its sprite. A break
 * triggers the lose animation and hides the object half a second later. A win reactivates it at
 * zero scale before triggering the win animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PlayerHealthUIShield : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTranform;
    [SerializeField]
    private Image imgShield;
    [SerializeField]
    private Sprite spriteShield;
    [SerializeField]
    private Animator animShield;
    [SerializeField]
    private bool isShieldPlayer;

    public void Setup(float posX)
    {
        rectTranform.anchoredPosition = new Vector2(posX, 0);
        imgShield.sprite = spriteShield;
    }

    public void SetShieldBreak(bool isBreak)
    {
        if (isBreak)
        {
            // Only the player's shield plays the lose sound; only the enemy's plays the win sound.
            if (isShieldPlayer)
            {
                animShield.SetTrigger("AnimShieldBlueLose");
                SoundManager.instance.LoseShieldSFX();
            }
            else
            {
                animShield.SetTrigger("AnimShieldRedLose");
            }
            // Restarting means the half-second hide counts from the latest break.
            StopCoroutine("DelayOffShield");
            StartCoroutine("DelayOffShield");

        }
        
    }

    public void SetShieldWin()
    {
        gameObject.SetActive(true);
        // Set again on every call, after the object is reactivated.
        gameObject.transform.localScale = Vector3.zero;
        if (isShieldPlayer)
            animShield.SetTrigger("AnimShieldBlueWin");
        else
        {
            SoundManager.instance.WinShieldSFX();
            animShield.SetTrigger("AnimShieldRedWin");
        }
    }

    private IEnumerator DelayOffShield()
    {
        yield return new WaitForSeconds(.5f);
        this.gameObject.SetActive(false);
    }

}
