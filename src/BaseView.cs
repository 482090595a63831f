using UnityEngine;

/// <summary>
/// A screen under the ViewManager canvas. ViewManager calls Setup, PreShow, OnShow and ShowDone
/// when it opens the view, and OnHide and HideDone when another view replaces it.
/// </summary>
public class BaseView : MonoBehaviour
{
    public ViewIndex viewIndex;

    public bool isCanQuitView = true;

    protected virtual void Awake()
    {
    }

    public virtual void Setup(ViewParam param)
    {
    }

    public virtual void PreShow()
    {
    }

    public virtual void OnShow()
    {
    }

    public virtual void ShowDone()
    {
    }

    public virtual void OnHide()
    {
    }

    public virtual void HideDone()
    {
    }

    public virtual void ActionWithParam(object param = null)
    {
    }

    public virtual void OnBackAndroid()
    {
    }
}
