/// <summary>
/// From timeStart seconds into a battle, one attack point takes recoverElixir seconds to fill.
/// </summary>
public class TimeElixir
{
    public float timeStart;
    public float recoverElixir;
}
