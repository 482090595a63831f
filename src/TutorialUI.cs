/*
 * Routes the manager's overlay requests to five widgets and hides all of them together when a step
 * ends.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TutorialUI : MonoBehaviour
{
    [SerializeField]
    TutorialUIBalloonInfo balloonTut;
    [SerializeField]
    TutorialUIDragInfo dragTut;
    [SerializeField]
    TutorialUITapInfo tapTut;
    [SerializeField]
    TutorialUITalkDialog talkTut;
    [SerializeField]
    TutorialUITapBlock tapBlock;

    public void SetTalkDialog(string description = "", string name = "", Transform transChildName = null, bool isShowContent = false)
    {
        // Each @ in the description becomes a line break, and the name row is shown only for a
        // non-empty name, so calls passing only a description hide it.
        talkTut.SetTextDescription(description.Replace("@", "\n"));
        talkTut.SetTextName(!string.IsNullOrEmpty(name), name, transChildName);
        talkTut.SetContent(isShowContent);
    }

    public void SetTapTutorial(Vector3 pos, string description)
    {
        tapTut.SetTapPos(pos, description);
    }

    public void SetDrag(Vector3 posStart, Vector3 posEnd)
    {
        dragTut.SetDrag(posStart, posEnd);
    }

    public void SetBalloonDescription(Vector3 pos, Vector2 sizeDelta, string description)
    {
        balloonTut.ShowBallon(pos, sizeDelta, description);
    }

    public void SetTapBlock(Vector3 pos, Vector2 sizeDelta, string description, int indexNode)
    {
        tapBlock.ShowTapBlock(pos, sizeDelta, description, indexNode);
    }

    /// <summary>
    /// OnNextStep calls this before each handler, so no widget from the previous step stays on
    /// screen.
    /// </summary>
    public void NextStep()
    {
        talkTut.DisableGoDialog();
        tapTut.DisableGoTap();
        dragTut.DisalbeGoDrag();
        balloonTut.DisableBalloon();
        tapBlock.DisableGoTapBlock();
    }
}
