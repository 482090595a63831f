/*
 * Holds three sources: music, UI effects and battle effects. Awake applies the two saved mute
 * flags to the music and effects sources. The battle source is never muted itself; PlayIngameSFX
 * just skips playing while effects are muted. Every clip is loaded from Resources under Sound/ by
 * name, and the named methods only pick a clip name.
 */
using UnityEngine;

/// <summary>
/// Background music and sound effects, each silenced by its own mute flag kept in PlayerPrefs.
/// </summary>
public class SoundManager : SingletonMono<SoundManager>
{
    public AudioSource audioSourceBGM;

    public AudioSource audioSourceSFX;

    public AudioSource audioSourceIngame;

    public bool isMuteBGM;

    public bool isMuteSFX;

    protected override void Awake()
    {
        // Registers the singleton first; a missing key reads as 0, which means unmuted.
        base.Awake();
        isMuteBGM = PlayerPrefs.GetInt("MuteBGM", 0) == 1;
        isMuteSFX = PlayerPrefs.GetInt("MuteSFX", 0) == 1;
        audioSourceBGM.mute = isMuteBGM;
        audioSourceSFX.mute = isMuteSFX;
    }

    public void OnToggleBGM(bool isMute)
    {
        isMuteBGM = isMute;
        audioSourceBGM.mute = isMuteBGM;
        // Saved as 1 or 0 so the next Awake restores it.
        PlayerPrefs.SetInt("MuteBGM", isMuteBGM ? 1 : 0);
    }

    public void OnToggleSFX(bool isMute)
    {
        isMuteSFX = isMute;
        audioSourceSFX.mute = isMuteSFX;
        PlayerPrefs.SetInt("MuteSFX", isMuteSFX ? 1 : 0);
    }

    public void ButtonUpgradeSFX()
    {
        PlaySFX("ButtonUpgrade");
    }

    public void ChestRewardSFX()
    {
        PlaySFX("ChestReward");
    }

    public void UnitAttackSFX(string clipName)
    {
        PlayIngameSFX(clipName);
    }

    public void UnitAttackBaseSFX()
    {
        PlayIngameSFX("AttackBase");
    }

    public void UnitAttackObjectSFX()
    {
        PlayIngameSFX("AttackObject");
    }

    public void UnitAttackCriticalSFX()
    {
        PlayIngameSFX("AttackCritical");
    }

    public void UnitDieSFX(string clipName)
    {
        PlayIngameSFX(clipName);
    }

    public void ExplosiveSFX()
    {
        PlayIngameSFX("Explosive");
    }

    public void AlertSFX()
    {
        PlayIngameSFX("Alert");
    }

    public void WinSFX()
    {
        PlaySFX("Win");
    }

    public void LoseSFX()
    {
        PlaySFX("Lose");
    }

    public void RankPVPUpSFX()
    {
        PlaySFX("RankUp");
    }

    public void RankPVPDownSFX()
    {
        PlaySFX("RankDown");
    }

    public void LoseShieldSFX()
    {
        PlayIngameSFX("LoseShield");
    }

    public void WinShieldSFX()
    {
        PlayIngameSFX("WinShield");
    }

    /// <summary>
    /// The battle's sounds go quieter under the end dialog, and stop when the battle is left.
    /// </summary>
    public void ChangeVolumeIngameDown()
    {
        audioSourceIngame.volume = 0.3f;
    }

    public void MuteAudioSourceIngame()
    {
        audioSourceIngame.Stop();
        // Restores full volume after ChangeVolumeIngameDown's 0.3, so the next battle does not
        // start quiet.
        audioSourceIngame.volume = 1f;
    }

    private void PlayIngameSFX(string sfxName)
    {
        if (!isMuteSFX)
            audioSourceIngame.PlayOneShot(Resources.Load<AudioClip>("Sound/" + sfxName));
    }

    /// <summary>
    /// A weapon's shot in the ship view's preview: a looping weapon keeps firing on the effects
    /// source until StopShootSFXUI.
    /// </summary>
    public void PlayShootSFXUI(string weaponName, bool isLoop)
    {
        // A one-shot can overlap other effects, while a looping shot takes over the effects
        // source's clip.
        if (!isLoop)
        {
            PlaySFX("Shoot" + weaponName);
            return;
        }
        // For example, weaponName "Laser" loads Sound/ShootLaser.
        audioSourceSFX.clip = Resources.Load<AudioClip>("Sound/Shoot" + weaponName);
        audioSourceSFX.loop = true;
        audioSourceSFX.Play();
    }

    public void StopShootSFXUI()
    {
        // The loop flag is cleared as well, so later uses of the effects source do not repeat.
        audioSourceSFX.loop = false;
        audioSourceSFX.Stop();
    }

    private void PlaySFX(string sfxName)
    {
        // No mute check here; the effects source's own mute flag silences it.
        audioSourceSFX.PlayOneShot(Resources.Load<AudioClip>("Sound/" + sfxName));
    }
}
