/// <summary>
/// Implicit values from 0 in order; reordering members changes their numbers.
/// </summary>
public enum PVPMatchState
{
    Normal,//thời gian thi đấu bình thường
    SuddenDead,//thời gian thi đấu cho phiên bản bắn nhau
    End,//kết thúc trận đấu
    Started,
    Player_Win
}
