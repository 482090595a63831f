/// <summary>
/// An enum whose one member, BabyZombieEffect, is 1, so the default value 0 matches no member.
/// </summary>
public enum EffectOverTimeType
{
    BabyZombieEffect = 1
}
