/*
 * Holds a commander ship's two points, outline groups and animation time, and plays its arrival
 * wave: the wave is shown on Awake, triggered on arrival and hidden one second later.
 */
using System.Collections.Generic;
using UnityEngine;


public class ShipCommanderControl : MonoBehaviour
{
    public Transform transPointA;
    public Transform transPointB;
    public List<GroupSpriteOutline> listPlayerBlock;
    public float timePlayAnim = 1.25f;

    [SerializeField]
    private GameObject goWaveArrive;

    
    private void Awake()
    {
        goWaveArrive.SetActive(true);
    }

    public void PlayAnimShipArrive()
    {
        goWaveArrive.GetComponent<Animator>().SetTrigger("Arrive");
        Invoke("DisableWave", 1);
    }

    private void DisableWave()
    {
        goWaveArrive.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
