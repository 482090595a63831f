/*
 * Extra spawn data for enemies: bounds for random walk and pause durations, plus second attack
 * values.
 */
using System;
using UnityEngine;

[Serializable]
public class DataCreateEnemy : DataCreateUnit {
    public float attack_speed_2;
    public float attack_range_2;

    public float minTimeMove;
    public float maxTimeMove;

    public float minTimeWait;
    public float maxTimeWait;
}
