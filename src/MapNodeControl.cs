/*
 * Shows one mission node on the world map. On Start it hides all stars; if the player's mission
 * data has an entry with this id, it swaps the node image for the star group and lights numberStar
 * stars. Clicking opens the play dialog for this id, and ActiveShipMove shows the ship tween
 * object.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapNodeControl : MonoBehaviour
{
    public int id;

    public Image imgNode;

    [SerializeField]
    private GameObject goStar;

    [SerializeField]
    private List<GameObject> lsStar;

    [SerializeField]
    private GameObject goTweenMove;

    private void Start()
    {
        lsStar.ForEach(go => { go.SetActive(false); });
        SetupStats(SingletonMono<DataManager>.instance.PlayerData.playerMissionData.listMissionData.Exists(data => { return data.id == id; }));
    }

    /// <summary>
    /// Play mission
    /// </summary>
    public void PlayMission()
    {
        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.PlayMissionDialog, new PlayMissionDialogParam { mission_id = id });
    }
    /// <summary>
    /// Setup stats
    /// </summary>
    private void SetupStats(bool isPlayed)
    {
        goStar.SetActive(isPlayed);
        imgNode.gameObject.SetActive(!isPlayed);

        if (isPlayed)
        {
            var missionData = SingletonMono<DataManager>.instance.PlayerData.playerMissionData.listMissionData.Find(data => { return data.id == id; });
            if (missionData != null)
            {
                // numberStar must not exceed lsStar.Count; a value of 3 lights elements 0 to 2.
                for (int i = 0; i < missionData.numberStar; i++)
                {
                    lsStar[i].SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Active ship model move
    /// </summary>
    public void ActiveShipMove()
    {
        if(goTweenMove)
            goTweenMove.SetActive(true);
    }
}
