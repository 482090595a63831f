/*
 * Moves map ships with DOTween. Start sends the mission ship along waypoints_4 over 30 seconds on
 * a smoothed path after a 2-second delay. It also resumes tweens on one randomly picked ship from
 * groupShip. MovePathShip restarts that random pick each time its path finishes, so ships driven
 * by it keep taking turns.
 */
using DG.Tweening;
using UnityEngine;

public class ShipMove : MonoBehaviour
{
    public Transform shipMission;

    /// <summary>
    /// Ships whose existing tweens StartMoveShip resumes; only the first two entries have a case.
    /// </summary>
    public Transform[] groupShip;

    Vector3[] waypoints_1 = new Vector3[] {
        new Vector3(-2.07797f, -0.1641822f, 0.1347656f)
    };

    Vector3[] waypoints_2 = new Vector3[] {
        new Vector3(-2.678932f, -0.2791581f, 0.1357422f),
        new Vector3(-2.040231f, -0.7129551f, 1.134766f)
    };

    Vector3[] waypoints_3 = new Vector3[] {
        new Vector3(-3.367941f, -0.4012683f, 1f),
        new Vector3(-0.2069864f, -2.963259f, 1f)
    };

    Vector3[] waypoints_4 = new Vector3[] {
        new Vector3(-2.767284f, -0.342743f, 1f),
        new Vector3(-0.4952799f, -4.176742f, 1f),
        new Vector3(3.025084f, -4.117776f, 1f),
        new Vector3(2.937642f, -0.4492804f, 1f)
    };

    Vector3[] waypoints_5 = new Vector3[] {
        new Vector3(-4.129178f, -0.02606978f, 1f),
        new Vector3(-2.581983f, -1.088602f, 1f),
        new Vector3(-2.768392f, -2.89677f, 1f),
        new Vector3(-0.867022f, -3.71697f, 1f),
        new Vector3(-0.3264358f, -2.822207f, 1f),
        new Vector3(-2.731112f, 0.6263623f, 1f)
    };
    Vector3[] waypoints_6 = new Vector3[] {
        new Vector3(-8.582358f, -0.25841f, 1f),
        new Vector3(-7.867714f, -3.470085f, 1f),
        new Vector3(-5.846894f, -3.845491f, 1f),
        new Vector3(-5.494457f, -2.361654f, 1f),
        new Vector3(-6.096209f, -0.963488f, 1f),
        new Vector3(-7.37791f, 0.4908307f, 1f)
    };

    Vector3[] waypoints_7 = new Vector3[] {
        new Vector3(-0.2966053f, -4.001121f, 1f),
        new Vector3(-1.749432f, -1.262857f, 1f),
        new Vector3(-2.768392f, -2.89677f, 1f),
        new Vector3(-3.713185f, -4.29782f, 1f),
        new Vector3(-1.148525f, -4.759947f, 1f),
        new Vector3(3.522701f, -4.368945f, 1f),
    };

    void Start()
    {
        // The mission ship runs its path once, with no completion callback.
        MovePathShipMission(shipMission,waypoints_4, 30);
        StartMoveShip();
    }

	public void MovePathShipMission(Transform ship, Vector3[] waypoints, float duration)
	{
		// CatmullRom curves through the points rather than moving in straight segments, and the
		// start waits 2 seconds.
		ship.DOPath(waypoints, duration, PathType.CatmullRom, PathMode.TopDown2D).SetDelay(2);
	}

	public void MovePathShip(Transform ship, Vector3[] waypoints, float duration)
    {
        // Uses the same delay and curve as the mission path, but on completion picks and resumes
        // another ship, forming a repeating chain.
        ship.DOPath(waypoints, duration, PathType.CatmullRom, PathMode.Sidescroller2D).SetDelay(2).OnComplete(() => {
            StartMoveShip();
            return;
        });
    }

    public void StartMoveShip()
    {
        // Random.Range with ints excludes the upper bound, so the pick is a valid index of
        // groupShip.
        int positionInGroupShip = Random.Range(0, groupShip.Length);
        switch (positionInGroupShip)
        {
            case 0:
                // DOPlay on a transform resumes the paused tweens that target it; picks other than
                // 0 or 1 start nothing.
                groupShip[0].DOPlay();
                break;
            case 1:
                groupShip[1].DOPlay();
                break;
        }
    }
}
