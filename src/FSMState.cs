/// <summary>
/// One state of an FSMSystem; a state entered with data gets it through OnEnter(object).
/// </summary>
public class FSMState
{
    public virtual void OnEnter()
    {
    }

    public virtual void OnEnter(object userData)
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnExit()
    {
    }
}
