/// <summary>
/// The online match's surrender dialog: the match's end checks still go on while it is open.
/// </summary>
public class SurrenderOnlineDialog : BaseDialog
{
}
