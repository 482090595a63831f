/// <summary>
/// What a dialog is opened with; each dialog that needs more derives its own.
/// </summary>
public class DialogParam
{
}
