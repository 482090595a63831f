using UnityEngine;

/// <summary>
/// Background music and sound effects, each silenced by its own mute flag kept in PlayerPrefs.
/// </summary>
public class SoundManager : SingletonMono<SoundManager>
{
    public AudioSource audioSourceBGM;

    public AudioSource audioSourceSFX;

    public bool isMuteBGM;

    public bool isMuteSFX;

    protected override void Awake()
    {
        base.Awake();
        isMuteBGM = PlayerPrefs.GetInt("MuteBGM", 0) == 1;
        isMuteSFX = PlayerPrefs.GetInt("MuteSFX", 0) == 1;
        audioSourceBGM.mute = isMuteBGM;
        audioSourceSFX.mute = isMuteSFX;
    }

    public void OnToggleBGM()
    {
        isMuteBGM = !isMuteBGM;
        audioSourceBGM.mute = isMuteBGM;
        PlayerPrefs.SetInt("MuteBGM", isMuteBGM ? 1 : 0);
    }

    public void OnToggleSFX()
    {
        isMuteSFX = !isMuteSFX;
        audioSourceSFX.mute = isMuteSFX;
        PlayerPrefs.SetInt("MuteSFX", isMuteSFX ? 1 : 0);
    }

    private void PlaySFX(string sfxName)
    {
        audioSourceSFX.PlayOneShot(Resources.Load<AudioClip>("Sound/" + sfxName));
    }
}
