using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one view at a time under its canvas; a view is made from its View/&lt;ViewIndex&gt; prefab
/// the first time and kept. The Android back key goes to the highest open dialog, else to the
/// current view.
/// </summary>
public class ViewManager : SingletonMono<ViewManager>
{
    private readonly Dictionary<ViewIndex, BaseView> views = new Dictionary<ViewIndex, BaseView>();

    public BaseView CurrentView { get; private set; }

    public event Action<ViewIndex> ChangeViewEvent;

    private bool isSwitching;

    // A switch asked for while another one runs (from a view's OnHide, say) is ignored.
    public void SwitchView(ViewIndex viewIndex, ViewParam viewParam = null)
    {
        if (isSwitching)
        {
            return;
        }
        isSwitching = true;
        try
        {
            Switch(viewIndex, viewParam);
        }
        finally
        {
            isSwitching = false;
        }
    }

    private void Switch(ViewIndex viewIndex, ViewParam viewParam)
    {
        if (CurrentView != null)
        {
            CurrentView.OnHide();
            CurrentView.gameObject.SetActive(false);
            CurrentView.HideDone();
        }

        BaseView view;
        if (!views.TryGetValue(viewIndex, out view) || view == null)
        {
            view = Instantiate(Resources.Load<BaseView>("View/" + viewIndex), transform);
            views[viewIndex] = view;
        }
        view.viewIndex = viewIndex;
        view.gameObject.SetActive(true);
        view.transform.SetAsLastSibling();
        CurrentView = view;
        view.Setup(viewParam);
        view.PreShow();
        view.OnShow();
        view.ShowDone();
        if (ChangeViewEvent != null)
        {
            ChangeViewEvent(viewIndex);
        }
    }

    private void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }
        BaseDialog dialog = SingletonMono<DialogManager>.instance.CurrentHighestOrderDialog;
        if (dialog != null)
        {
            dialog.OnBackAndroid();
        }
        else if (CurrentView != null)
        {
            CurrentView.OnBackAndroid();
        }
    }
}
