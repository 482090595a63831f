// Stand-ins for Spine's Unity inspector attributes (SpineBone, SpineSlot, SpineAttachment): markers only.
using System;

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineBone : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSlot : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAttachment : Attribute
    {
        public SpineAttachment(bool currentSkinOnly = true, string slotField = "") { }
    }
}
