using System;

/// <summary>
/// One reward of an event: num of the item, card or chest object_id.
/// </summary>
[Serializable]
public class EventGameRewardDetail
{
    public int reward_id;
    public ObjectType object_type;
    public int object_id;
    public int num;
}
