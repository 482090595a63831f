/// <summary>
/// A PvP rank, reached at point rank points; a match there wins pointWin or loses pointLose.
/// </summary>
public class ConfigUserRankRecord : ConfigRecord
{
    public int rankLevel;
    public int point;
    public int pointWin;
    public int pointLose;
}
