/*
 * Adds nothing to WeaponObject, so every call uses the base behaviour.
 */
using UnityEngine;

public class WeaponShootLineRenderer : WeaponObject
{
}
