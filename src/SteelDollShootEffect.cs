/*
 * Runs a particle effect shown while the steel doll shoots. It is hidden at Awake, switched by
 * ShowEffect and HideEffect, and forced off when UnitControl raises its death event. Its renderers
 * are kept one sorting order above the unit's renderer every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class SteelDollShootEffect : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem particleEffect;

	private UnitControl unitControl;

	[SerializeField]
	private List<Renderer> render = new List<Renderer>();

	private void Awake()
	{
		particleEffect.gameObject.SetActive(false);
		unitControl = GetComponent<UnitControl>();
		unitControl.unitDieEvent += SteelDollDie;
	}

	private void OnDestroy()
	{
		unitControl.unitDieEvent -= SteelDollDie;
	}

	private void SteelDollDie()
	{
		particleEffect.Stop();
		particleEffect.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (unitControl)
		{
			foreach (Renderer item in render)
			{
				// A unit at sorting order 5 puts these renderers at 6, drawing the effect over the
				// body.
				item.sortingOrder = unitControl.render.sortingOrder + 1;
			}
		}
	}

	public void Setup(bool _isEnemy)
	{
		if (_isEnemy)
		{
			// Negating all scale axes mirrors the effect for enemies; calling Setup twice would
			// flip it back.
			particleEffect.transform.localScale *= -1f;
		}
	}

	public void ShowEffect()
	{
		particleEffect.gameObject.SetActive(true);
		particleEffect.Play();
	}

	public void HideEffect()
	{
		particleEffect.Stop();
		particleEffect.gameObject.SetActive(false);
	}
}
