/*
 * Animates a hand from the drag start to the end in an endless loop that ignores timeScale,
 * switching between normal and pressed sprites. At most one move tween is kept in twMove, and
 * showing again or disabling kills the previous one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TutorialUIDragInfo : MonoBehaviour
{
    [SerializeField]
    Sprite spriteNormalHand;
    [SerializeField]
    Sprite spriteClickedHand;
    [SerializeField]
    GameObject goDrag;
    [SerializeField]
    Image imgHand;
    [SerializeField]
    Transform transHand;

    Vector3 posStart;
    Vector3 posEnd;
    Tween twMove;

    // Use this for initialization
    void Awake()
    {
        goDrag.SetActive(false);
    }

    public void DisalbeGoDrag()
    {
        if (twMove != null)
        {
            twMove.Kill();
        }
        goDrag.SetActive(false);
    }

    public void SetDrag(Vector3 posStart, Vector3 posEnd)
    {
        goDrag.SetActive(true);
        transHand.position = posStart;
        imgHand.sprite = spriteNormalHand;
        if (twMove != null)
        {
            twMove.Kill();
        }
        // SetUpdate(true) runs the tween on unscaled time, so the hint animates while the game is
        // frozen; after a 0.5 s delay each 1 s move restarts from the start position.
        twMove = transHand.DOMove(posEnd, 1)
            .SetDelay(0.5f)
            .SetLoops(-1, LoopType.Restart)
            .OnStart(() =>
            {
                imgHand.sprite = spriteClickedHand;
            })
            .OnStepComplete(() =>
            {

                // At each loop end the hand shows the normal sprite and the move pauses, then a
                // separate unscaled 0.5 s tween resumes it with the pressed sprite, giving 1 s of
                // movement plus 0.5 s of rest per cycle.
                imgHand.sprite = spriteNormalHand;
                twMove.Pause();
                float timeCount = 0f;
                DOTween.To(() => timeCount, x =>
                {
                    timeCount = x;
                },
                0.5f, 0.5f)
                .SetUpdate(true)
                .OnComplete(() =>
                {
                    twMove.Play();
                    imgHand.sprite = spriteClickedHand;
                });

            })
            .SetUpdate(true);
    }

    IEnumerator PlayTween()
    {
        yield return new WaitForSeconds(0.5f);
        imgHand.sprite = spriteClickedHand;
        if (twMove != null)
        {
            twMove.Play();
        }
    }

    public void OnHandStartDrag()
    {

    }
}
