// Stand-in for Spine's Unity SkeletonUtilityBone: an object under a SkeletonAnimator tied to a bone by name;
// in Follow mode it takes the bone's local pose, in Override mode the bone takes its local pose (the parts
// that position and rotation allow; bones carry no scale).
using Spine;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonUtilityBone : MonoBehaviour
    {
        public enum Mode { Follow, Override }

        public string boneName;
        public Mode mode;
        public bool position, rotation, scale, zPosition;

        internal void ApplyTo(Skeleton skeleton)
        {
            var bone = skeleton.FindBone(boneName);
            if (bone == null) return;
            if (position) { bone.x = transform.localPosition.x; bone.y = transform.localPosition.y; }
            if (rotation) bone.rotation = transform.localEulerAngles.z;
        }

        internal void FollowIn(Skeleton skeleton)
        {
            var bone = skeleton.FindBone(boneName);
            if (bone == null) return;
            if (position) transform.localPosition = new Vector3(bone.x, bone.y, transform.localPosition.z);
            if (rotation) transform.localRotation = Quaternion.Euler(0f, 0f, bone.rotation);
        }
    }
}
