using UnityEngine;

/// <summary>
/// An explosion on a ship or blocker, shown when a base is destroyed.
/// </summary>
public class FXExplosive : MonoBehaviour
{
    public ParticleSystem particle;

    public void Explosive()
    {
        gameObject.SetActive(true);
        particle.Play();
    }
}
