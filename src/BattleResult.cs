/// <summary>
/// A battle outcome: decided as win or lose, or a draw.
/// </summary>
public enum BattleResult
{
    WinLose = 0,
    Draw = 1
}
