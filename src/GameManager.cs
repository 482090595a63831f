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
    public string scenePVPName = "MissionPVP";
    public string sceneEventPVPName = "MissionPVPEvent";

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
    /// The event campaign's battle of that id, in the campaign scene.
    /// </summary>
    public void PlayEventCampaign(int id)
    {
        missionType = MissionType.EventCampaign;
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
        // The PvP bot match's scene (ranked or event) is loaded already, by NetworkManager, with its
        // bot set.
        if (missionType == MissionType.PVE || missionType == MissionType.EventPvE)
        {
            MissionManager.instance.Setup();
            return;
        }
        SingletonMono<LoadSceneManager>.instance.LoadScence(sceneCampaignName, () => {
            MissionManager.instance.Setup();
        });
    }
    #endregion

    /// <summary>
    /// Ranked PvP: an opponent of the player's rank is searched for in the online scene's room; when
    /// none comes, NetworkManager starts the match against a bot.
    /// </summary>
    public void PlayPVPMode()
    {
        missionType = MissionType.PVP;
        NetworkManager.GetInstance().StartMatch(NetworkMode.Online, scenePVPName);
    }

    /// <summary>
    /// Event PvP: an opponent in the same event is searched for in the online event scene's room;
    /// when none comes, NetworkManager starts the event match against a bot.
    /// </summary>
    public void PlayEventPVPMode()
    {
        missionType = MissionType.EventPvP;
        NetworkManager.GetInstance().StartEvent(NetworkMode.Online, sceneEventPVPName);
    }
}
