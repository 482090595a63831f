using System;
using System.Collections.Generic;

/// <summary>
/// Campaign progress: the missions cleared with their best stars, the stage shown on the map, the
/// stages whose full-star award was claimed, and the stages whose unlock the player has been shown
/// (entered). A new player (true) starts on stage 1 with stage 1 already shown.
/// </summary>
[Serializable]
public class PlayerMissionData
{
    public int currentStageView;
    public List<MissionData> listMissionData = new List<MissionData>();
    public List<int> listMissionClaimed = new List<int>();
    public List<int> listMissionNotified = new List<int>();

    public PlayerMissionData()
    {
    }

    public PlayerMissionData(bool isNewPlayer)
    {
        if (isNewPlayer)
        {
            currentStageView = 1;
            listMissionNotified.Add(1);
        }
    }

    public int GetNumberStarCleared()
    {
        int stars = 0;
        foreach (MissionData data in listMissionData)
        {
            stars += data.numberStar;
        }
        return stars;
    }

    /// <summary>
    /// Stars won in a stage's missions; a stage is complete at 3 stars per mission.
    /// </summary>
    public int GetNumberStarInStage(int stage)
    {
        int stars = 0;
        foreach (ConfigMissionRecord config in ConfigManager.configMission.GetListConfigStage(stage))
        {
            MissionData data = listMissionData.Find(d => d.id == config.id);
            if (data != null)
            {
                stars += data.numberStar;
            }
        }
        return stars;
    }

    /// <summary>
    /// The first mission of the stage (by id) not yet cleared, or 0 when all are.
    /// </summary>
    public int GetNewMissionInStage(int stage)
    {
        foreach (ConfigMissionRecord config in ConfigManager.configMission.GetListConfigStage(stage))
        {
            if (!listMissionData.Exists(data => data.id == config.id))
            {
                return config.id;
            }
        }
        return 0;
    }

    /// <summary>
    /// A stage with every mission at 3 stars whose award is not claimed yet.
    /// </summary>
    public bool CheckHaveStageCanClaim()
    {
        foreach (ConfigStageRecord stage in ConfigManager.configStage.records)
        {
            int count = ConfigManager.configMission.GetListConfigStage(stage.id).Count;
            if (count > 0 && GetNumberStarInStage(stage.id) >= count * 3 && !listMissionClaimed.Contains(stage.id))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A stage unlocked by the stars won that the player has not entered yet.
    /// </summary>
    public bool CheckHaveStageCanNotify()
    {
        int star = GetNumberStarCleared();
        foreach (ConfigStageRecord stage in ConfigManager.configStage.records)
        {
            if (!stage.isComingSoon && star >= stage.numberStarUnlock && !listMissionNotified.Contains(stage.id))
            {
                return true;
            }
        }
        return false;
    }
}
