using UnityEngine;

/// <summary>
/// Lives for the whole run, with the other managers on its object, and holds what a play session
/// is about. It picks where the player's data is kept: on the device (offline), or in the online
/// database when the GAME_ONLINE setting is 1.
/// </summary>
public class GameManager : SingletonMono<GameManager>
{
    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
        if (System.Environment.GetEnvironmentVariable("GAME_ONLINE") == "1")
            gameObject.AddComponent<DataBaseFirebaseAction>();
        else
            gameObject.AddComponent<DataBaseOfflineAction>();
    }

    #region Mission
    public MissionType missionType;
    public int idMission;
    public bool isClearedStage;
    public CharacterTextureSize characterSize;
    public string sceneCampaignName = "MissionCampaign";

    public string CharacterFolderName
    {
        get { return "CharacterPrefab"; }
    }

    public void PlayMission(int id)
    {
        missionType = MissionType.Campaign;
        idMission = id;
        LoadMission();
    }

    /// <summary>
    /// The battle runs on this device against the bot, so Photon is offline and this player is its
    /// master client.
    /// </summary>
    public void LoadMission()
    {
        PhotonNetwork.offlineMode = true;
        SingletonMono<LoadSceneManager>.instance.LoadScence(sceneCampaignName, () => {
            MissionManager.instance.Setup();
        });
    }
    #endregion

    /// <summary>
    /// Ranked PvP is not built yet (the PvP issue adds it), so there is no match to start.
    /// </summary>
    public void PlayPVPMode()
    {
    }
}
