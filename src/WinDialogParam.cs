/// <summary>
/// The player's base HP left at the win, in percent of its total.
/// </summary>
public class WinDialogParam : DialogParam
{
    public int hpPercent;
}
