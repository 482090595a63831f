/// <summary>
/// The campaign mission the play dialog shows and starts.
/// </summary>
public class PlayMissionDialogParam : DialogParam
{
    public int mission_id;
}
