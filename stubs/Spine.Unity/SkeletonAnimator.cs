// Stand-in for Spine's Unity SkeletonAnimator: each frame poses its skeleton (the setup pose, with the
// overriding SkeletonUtilityBones applied), works out the world positions, raises UpdateWorld, then moves
// the following SkeletonUtilityBones onto their bones.
using Spine;
using UnityEngine;

namespace Spine.Unity
{
    public interface ISkeletonAnimation { }

    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);

    public class SkeletonAnimator : MonoBehaviour, ISkeletonAnimation
    {
        public Skeleton skeleton { get; set; } = new Skeleton();

        public event UpdateBonesDelegate UpdateWorld;

        private void Update()
        {
            var utilityBones = GetComponentsInChildren<SkeletonUtilityBone>();
            skeleton.SetToSetupPose();
            foreach (var b in utilityBones) if (b.mode == SkeletonUtilityBone.Mode.Override) b.ApplyTo(skeleton);
            skeleton.UpdateWorldTransform();
            if (UpdateWorld != null)
            {
                UpdateWorld(this);
                foreach (var b in utilityBones) if (b.mode == SkeletonUtilityBone.Mode.Override) b.ApplyTo(skeleton);
                skeleton.UpdateWorldTransform();
            }
            foreach (var b in utilityBones) if (b.mode == SkeletonUtilityBone.Mode.Follow) b.FollowIn(skeleton);
        }
    }
}
