using System;

/// <summary>
/// Localization keys of a notice and what Yes does; an empty button key lets the dialog choose.
/// </summary>
public class NotifyDialogParam : DialogParam
{
    public string notifyBanner;
    public string notifyDetail;
    public string notifyBtnDetails;
    public Action callbackYes;
}
