/*
 * Holds each base's scene points (base, ship spawn, unit spawn and ship end), the deploy zone
 * objects and a drag limit. Both deploy zone objects are hidden at Start.
 */
using UnityEngine;

public class SceneConfig : SingletonMono<SceneConfig>
{
    [Header("Right Base")]
    public Transform transRightBase;
    public Transform transSpawnShipRight;
    public Transform unitSpawnTransRight;
    public Transform transMoveEndShipRight;

    [Header("Left Base")]
    public Transform transLeftBase;
    public Transform transSpawnShipLeft;
    public Transform unitSpawnTransLeft;
    public Transform transMoveEndShipLeft;
    


    public GameObject goFenceZoneDeploy,
        goSpellZoneDeploy;


    public float maxYDrag = 0.5f;

    void Start()
    {

        goFenceZoneDeploy.SetActive(false);
        goSpellZoneDeploy.SetActive(false);
    }
}
