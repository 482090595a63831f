using UnityEngine;

/// <summary>
/// A dialog under the DialogManager; index is the DialogIndex it was opened by, isActive whether it
/// shows now.
/// </summary>
public class BaseDialog : MonoBehaviour
{
    public DialogIndex index;

    public bool isActive;

    public bool isCanHideDialog = true;

    protected virtual void Awake()
    {
    }

    public virtual void Setup(DialogParam param)
    {
    }

    public virtual void OnBackAndroid()
    {
    }
}
