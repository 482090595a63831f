/*
 * Shows and hides dialogs, building each from its prefab under Dialog/ on first use and caching it
 * by DialogIndex. listShowDialog keeps the shown dialogs oldest first, so its last entry is the
 * topmost and its count is the number shown. Showing an already open dialog moves it to the top
 * and sets it up again; hiding takes it out of that order and deactivates it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens dialogs above the views, newest on top; a dialog is made from its Dialog/&lt;DialogIndex&gt;
/// prefab the first time and kept.
/// </summary>
public class DialogManager : SingletonMono<DialogManager>
{
    private readonly Dictionary<DialogIndex, BaseDialog> dialogs = new Dictionary<DialogIndex, BaseDialog>();

    private readonly List<BaseDialog> listShowDialog = new List<BaseDialog>();

    public int NumberDialogShow
    {
        get { return listShowDialog.Count; }
    }

    public BaseDialog CurrentHighestOrderDialog
    {
        get { return listShowDialog.Count > 0 ? listShowDialog[listShowDialog.Count - 1] : null; }
    }

    public void ShowDialog(DialogIndex dialogIndex, DialogParam param = null)
    {
        BaseDialog dialog;
        // A cached entry is rebuilt when its object has been destroyed, because Unity's == against
        // null is true for destroyed objects.
        if (!dialogs.TryGetValue(dialogIndex, out dialog) || dialog == null)
        {
            dialog = Instantiate(Resources.Load<BaseDialog>("Dialog/" + dialogIndex), transform);
            dialogs[dialogIndex] = dialog;
        }
        dialog.index = dialogIndex;
        // Removing before adding moves an open dialog to the top instead of listing it twice.
        listShowDialog.Remove(dialog);
        listShowDialog.Add(dialog);
        dialog.isActive = true;
        dialog.gameObject.SetActive(true);
        dialog.transform.SetAsLastSibling();
        dialog.Setup(param);
    }

    // The callback runs once the dialog shows.
    public void ShowDialog(DialogIndex dialogIndex, Action callback)
    {
        ShowDialog(dialogIndex);
        if (callback != null)
        {
            callback();
        }
    }

    public void HideDialog(DialogIndex dialogIndex, Action callback = null)
    {
        BaseDialog dialog;
        if (dialogs.TryGetValue(dialogIndex, out dialog) && dialog != null && dialog.isActive)
        {
            dialog.isActive = false;
            listShowDialog.Remove(dialog);
            dialog.gameObject.SetActive(false);
        }
        // The callback runs whether or not the dialog was open.
        if (callback != null)
        {
            callback();
        }
    }

    public void HideAllDialog()
    {
        // HideDialog removes from listShowDialog, so the loop walks a copy.
        foreach (BaseDialog dialog in listShowDialog.ToArray())
        {
            HideDialog(dialog.index);
        }
    }
}
