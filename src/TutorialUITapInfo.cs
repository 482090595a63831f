/*
 * Tutorial pointer that starts hidden, which SetTapPos shows at a world position with a caption
 * and DisableGoTap hides again.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialUITapInfo : MonoBehaviour {

    [SerializeField] private GameObject goTap;
    [SerializeField] private Text txtDescription;
    [SerializeField] private Transform transTap;

    private void Awake()
    {
        goTap.SetActive(false);
    }

    public void DisableGoTap()
    {
        goTap.SetActive(false);
    }

    public void SetTapPos(Vector3 pos, string description)
    {
        goTap.SetActive(true);
        transTap.position = pos;
        txtDescription.text = description;
    }
}
