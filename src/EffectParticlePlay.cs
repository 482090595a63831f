using System.Collections;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// A pooled effect: it plays its particles and goes back to its pool after timeLife seconds.
/// </summary>
public class EffectParticlePlay : MonoBehaviour
{
    public ParticleSystem particle;
    public float timeLife = 1f;

    public void Setup(SpawnPool pool)
    {
        particle.Play();
        StartCoroutine(DespawnAfterLife(pool));
    }

    private IEnumerator DespawnAfterLife(SpawnPool pool)
    {
        yield return new WaitForSeconds(timeLife);
        particle.Stop();
        pool.Despawn(transform);
    }
}
