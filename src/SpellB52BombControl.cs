/*
 * A bomb spell unit. Awake registers its initial state and links it back; Setup places the unit at
 * the spawn point and enters that state. Area damage merges, without duplicates, colliders from a
 * circle and from a box above the impact point that keeps only sky units and non-units. It then
 * hits each listed enemy in an attackable zone.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpellB52BombControl : UnitControl
{
    public SpellB52BombInitState initState;

    public Transform transBomb;
    public Transform transImpact;

    protected override void Awake()
    {
        base.Awake();
        this.AddState(initState);
        initState.parent = this;
    }

    public override void Setup(DataCreateUnit _dataCreateUnit, Vector2 posSpawn)
    {
        base.Setup(_dataCreateUnit, posSpawn);
        trans.position = posSpawn;
        this.GoToState(initState);
    }

    public override void MakeDamageAOE(Vector2 position)
    {
        List<Collider2D> listCollider = new List<Collider2D>();
        // Mask 1024 is 1 << 10, so only layer 10 is tested. Results go into the shared buffer,
        // which the next query overwrites, so they are copied to listCollider first.
        int numberDetect = Physics2D.OverlapCircleNonAlloc(position, dataCreateUnit.radiusEffect, colliderArrayDetectAOE, 1024);
        if (numberDetect > 0)
        {
            foreach (var collider in new System.ArraySegment<Collider2D>(colliderArrayDetectAOE, 0, numberDetect))
            {
                if (!collider)
                    continue;
                if (!listCollider.Contains(collider))
                    listCollider.Add(collider);
            }
        }

        // A 1 × 2 box rotated 90° covers 2 wide by 1 tall; centred at y + 1, it spans y + 0.5 to y
        // + 1.5.
        numberDetect = Physics2D.OverlapBoxNonAlloc(new Vector2(position.x, position.y +1), new Vector2(1, 2), 90, colliderArrayDetectAOE, 1024);
        if (numberDetect > 0)
        {
            foreach (var collider in new System.ArraySegment<Collider2D>(colliderArrayDetectAOE, 0, numberDetect))
            {
                if (!collider)
                    continue;
                UnitControl unitDetect = collider.GetComponentInParent<UnitControl>();
                if (unitDetect && unitDetect.ZoneActiveType != ZoneType.Sky)
                    continue;
                if (!listCollider.Contains(collider))
                    listCollider.Add(collider);
            }
        }

        foreach (var collider in listCollider)
        {
            UnitControl unitCollided = collider.GetComponentInParent<UnitControl>();

            if (listUnitEnemy.Contains(unitCollided) && ListZoneCanAttack.Contains(unitCollided.ZoneActiveType))
            {
                // Each collider is counted once, though several colliders of one unit each land a
                // hit.
                unitCollided.OnHit(Damage, this);
                unitCollided.OnLightState(0.2f);
            }
        }
    }
}
