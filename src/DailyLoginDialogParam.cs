/// <summary>
/// The login day whose reward the daily-login dialog shows.
/// </summary>
public class DailyLoginDialogParam : DialogParam
{
    public ConfigDailyLoginRecord configDailyLogin;
}
