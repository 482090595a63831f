/*
 * Shows a circle over a target with a description balloon and advances the tutorial either 5 s
 * after showing or 1 s after a tap. A tap cancels the 5 s timer, and DisableBalloon cancels both
 * pending advances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TutorialUIBalloonInfo : MonoBehaviour
{
    [SerializeField]
    GameObject goBalloon;
    [SerializeField]
    Text txtDescription;
    [SerializeField]
    Transform transBalloon;
    [SerializeField]
    Transform transCircle;



    // Use this for initialization
    void Awake()
    {
        goBalloon.SetActive(false);
        transCircle.localScale = Vector3.one;
        transBalloon.localScale = Vector3.one;
    }

    public void DisableBalloon()
    {
        StopCoroutine("WaitNextStep");
        CancelInvoke("NextStep");
        goBalloon.SetActive(false);
    }

    public void ShowBallon(Vector3 position, Vector2 sizeDelta, string description)
    {
        goBalloon.SetActive(true);
        // Circle and balloon are scaled inversely, e.g. sizeDelta.x 200 gives circle scale 2 and
        // balloon scale 0.5; sizeDelta.x must be non-zero.
        transCircle.localScale = Vector3.one * sizeDelta.x / 100f;
        transBalloon.localScale = Vector3.one * 100f / sizeDelta.x;
        transCircle.position = position;
        txtDescription.text = description;
        StopCoroutine("WaitNextStep");
        // Restarting rather than adding keeps one 5 s timer per showing.
        StartCoroutine("WaitNextStep");
    }

    IEnumerator WaitNextStep()
    {
        // The wait is in scaled time, so the auto-advance does not come while timeScale is 0.
        yield return new WaitForSeconds(5);
        TutorialManager.instance.OnNextStep();
    }

    public void OnCLick()
    {
        StopCoroutine("WaitNextStep");
        // A tap stops the auto-advance and an earlier tap's advance first, so the step is advanced
        // only once.
        CancelInvoke("NextStep");
        Invoke("NextStep", 1);
    }

    public void NextStep()
    {
        TutorialManager.instance.OnNextStep();
    }
}
