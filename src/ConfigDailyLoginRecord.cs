/// <summary>
/// A day of the login week (its id is the day): the reward group of that day; milestone days are
/// isBigReward.
/// </summary>
public class ConfigDailyLoginRecord : ConfigRecord
{
    public int dayLogin;
    public int rewardID;
    public bool isBigReward;
}
