/*
 * Wraps the commander's Animator parameters as write-only properties, so callers set the weapon
 * index, triggers and playback speed without handling parameter names.
 */
using UnityEngine;

public class CommanderDataBiding : MonoBehaviour
{


    [SerializeField]
    Animator anim;

    /// <summary>
    /// Parameter hashes are computed once per instance instead of hashing strings on each set.
    /// </summary>
    private int AnimWeaponIndex = Animator.StringToHash("WeaponIndex");
    private int AnimIdle = Animator.StringToHash("Idle");
    private int AnimShoot = Animator.StringToHash("Attack");
    private int AnimStopShooting = Animator.StringToHash("StopShooting");
    private int AnimReload = Animator.StringToHash("Reload");

    public int WeaponIndex
    {
        set
        {
            anim.SetInteger(AnimWeaponIndex, value);
        }
    }

    /// <summary>
    /// Setting false does nothing; only true fires the trigger, and the other trigger properties
    /// below behave the same way.
    /// </summary>
    public bool Shoot
    {
        set
        {
            if (value)
                anim.SetTrigger(AnimShoot);
        }
    }

    public bool StopShooting
    {
        set
        {
            if (value)
                anim.SetTrigger(AnimStopShooting);
        }
    }

    public bool Reload
    {
        set
        {
            if (value)
                anim.SetTrigger(AnimReload);
        }
    }

    public bool Idle
    {
        set
        {
            if (value)
                anim.SetTrigger(AnimIdle);
        }
    }

    /// <summary>
    /// Changes speed for the whole Animator; CommanderControl scales it for reloads and resets it
    /// to 1 afterwards.
    /// </summary>
    public void ScaleAnim(float scaleFactor)
    {
        anim.speed = scaleFactor;
    }
}
