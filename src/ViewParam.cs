/// <summary>
/// What a view is opened with; each view that needs more derives its own.
/// </summary>
public class ViewParam
{
}
