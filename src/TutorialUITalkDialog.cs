/*
 * Tutorial speech box. SetTextName and SetContent configure the name plate and the body, and
 * SetTextDescription types the text one character per frame. The next-step button stays disabled
 * until typing ends. DisableGoDialog hides the box and drops any highlight left in front of the
 * name.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialUITalkDialog : MonoBehaviour
{
    [SerializeField] private GameObject goDialog;
    [SerializeField] private Text       txtStepDescription;
    [SerializeField] private Text       txtStepName;
    [SerializeField] private Transform  transName;
    [SerializeField] private Transform  transContent;
    [SerializeField] private Button     btnNextStep;

    private void Awake()
    {
        goDialog.SetActive(false);
        btnNextStep.interactable = false;
    }

    public void DisableGoDialog()
    {
        goDialog.SetActive(false);
        // A second child means a highlight copy was placed in front of the name by SetTextName;
        // removing child 0 drops it so the next step starts with one child.
        if (transName.childCount >= 2)
        {
            Destroy(transName.GetChild(0).gameObject);
        }
    }

    public void SetTextName(bool isHaveName, string name = "", Transform transHighlight = null)
    {
        if (!isHaveName)
        {
            transName.gameObject.SetActive(false);
            return;
        }

        transName.gameObject.SetActive(true);
        txtStepName.text = name;

        if (transHighlight)
        {
            // The highlight keeps its local layout and is placed before the name text, which is
            // the child 0 that DisableGoDialog later removes.
            transHighlight.SetParent(transName, false);
            transHighlight.SetAsFirstSibling();
        }
    }

    public void SetContent(bool isHaveContent)
    {
        transContent.gameObject.SetActive(isHaveContent);
    }

    public void SetTextDescription(string description)
    {
        btnNextStep.interactable = false;
        goDialog.SetActive(true);
        // Coroutines started by name can be stopped by name, so a new description cancels typing
        // still in progress instead of running two at once.
        StopCoroutine("CoroutineSetDescription");
        StartCoroutine("CoroutineSetDescription", description);
    }


    private System.Collections.IEnumerator CoroutineSetDescription(string description)
    {
        txtStepDescription.text = string.Empty;

        foreach (var letter in description)
        {
            txtStepDescription.text += letter;
            // Typing advances one character per frame, so a 30-character line takes 30 frames
            // before the button enables.
            yield return null;
        }

        btnNextStep.interactable = true;
    }
}
