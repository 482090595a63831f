/*
 * Tutorial tap highlight. ShowTapBlock places a circle over a target and scales it to the target
 * size. When a description is given, it pins the text beside the circle with a pivot and offset
 * chosen by the tutorial node id. SetDescriptionPosition does that placement, and
 * DisableGoTapBlock hides the block after killing any stored tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialUITapBlock : MonoBehaviour
{
    [SerializeField] private GameObject goTapBlock;
    [SerializeField] private Transform transCircle;
    [SerializeField] private Text txtDescription;
    [SerializeField] private Transform transDescription;

    private Tween twMove;

    private void Awake()
    {
        goTapBlock.SetActive(false);
        transCircle.localScale = Vector3.one;
    }

    public void DisableGoTapBlock()
    {
        if (twMove != null)
        {
            twMove.Kill();
        }

        goTapBlock.SetActive(false);
    }

    public void ShowTapBlock(Vector3 position, Vector2 sizeDelta, string description, int indexNode)
    {
        goTapBlock.SetActive(true);
        // The circle's base size counts as 100 units, so a sizeDelta.x of 200 doubles it and 50
        // halves it.
        transCircle.localScale = Vector3.one * sizeDelta.x / 100f;

        transCircle.position = position;

        // Null or empty text hides the label. Node ids with no matching case leave the label
        // wherever it was last placed.
        if (description == string.Empty || description == null)
        {
            transDescription.gameObject.SetActive(false);
        }
        else
        {
            transDescription.gameObject.SetActive(true);
            txtDescription.text = description;
            switch (indexNode)
            {
                case (int)ActionNodeID.BuyWeaponInShop:
                    // Each node picks an offset in multiples of the target size and a pivot that
                    // sets which corner or edge sits at that point. For example, ClickItemMap with
                    // width 200 uses offset (200, -100) and the bottom-left pivot.
                    SetDescriptionPosition(transCircle.position, new Vector2(sizeDelta.x, 0f), new Vector2(0f, 0.5f));
                    break;

                case (int)ActionNodeID.BuyWeaponTapBuy:
                    SetDescriptionPosition(transCircle.position, new Vector2(-sizeDelta.x, sizeDelta.y), Vector2.one);
                    break;

                case (int)ActionNodeID.ClickNextToMap:
                    SetDescriptionPosition(transCircle.position, new Vector2(sizeDelta.x, sizeDelta.x / 2f), Vector2.up);
                    break;

                case (int)ActionNodeID.ClickItemMap:
                    SetDescriptionPosition(transCircle.position, new Vector2(sizeDelta.x, -sizeDelta.x / 2f), Vector2.zero);
                    break;

                case (int)ActionNodeID.ClickStart:
                    SetDescriptionPosition(transCircle.position, new Vector2(sizeDelta.x, -sizeDelta.x / 2f), Vector2.zero);
                    break;

                case (int)ActionNodeID.ChoiceStage1:
                    SetDescriptionPosition(transCircle.position, new Vector2(sizeDelta.x, 0f), new Vector2(0f, 0.5f));
                    break;
                default:
                    break;
            }
        }
    }

    public void SetDescriptionPosition(Vector3 posStart, Vector2 moveAnchor, Vector2 pivot)
    {
        RectTransform rectTransform = transDescription.GetComponent<RectTransform>();
        rectTransform.pivot = pivot;
        // The label first snaps to the circle's world position, then shifts in anchored units: x
        // is added and y is subtracted, so a positive moveAnchor.y moves it down. The (200, -100)
        // example ends 200 right and 100 up.
        transDescription.position = posStart;
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x + moveAnchor.x, rectTransform.anchoredPosition.y - moveAnchor.y);
    }
}
