// Stand-in for the Spine runtime's Skeleton, Bone, Slot and Attachment: bones with a setup pose, a current
// pose and world positions (relative to the skeleton's object), slots showing one of their attachments.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        internal readonly List<Bone> bones = new List<Bone>();
        private readonly List<Slot> slots = new List<Slot>();

        // Host API: declares a bone (parent declared before it, or null for the root) at its setup pose.
        public Bone AddBone(string name, string parentName, float x, float y, float rotation = 0f)
        {
            var bone = new Bone(name, parentName == null ? null : FindBone(parentName), x, y, rotation);
            bones.Add(bone);
            bone.UpdateWorldTransform();
            return bone;
        }

        // Host API: declares a slot on a bone with the attachments it may show (the first is shown).
        public Slot AddSlot(string name, string boneName, params string[] attachmentNames)
        {
            var slot = new Slot(name, FindBone(boneName), attachmentNames);
            slots.Add(slot);
            return slot;
        }

        public Bone FindBone(string boneName) => bones.Find(b => b.name == boneName);
        public Slot FindSlot(string slotName) => slots.Find(s => s.name == slotName);

        public void SetAttachment(string slotName, string attachmentName)
        {
            var slot = FindSlot(slotName);
            if (slot == null) throw new ArgumentException("Slot not found: " + slotName, nameof(slotName));
            if (attachmentName == null) { slot.Attachment = null; return; }
            var attachment = slot.attachments.Find(a => a.Name == attachmentName);
            if (attachment == null) throw new Exception("Attachment not found: " + attachmentName + ", for slot: " + slotName);
            slot.Attachment = attachment;
        }

        /// <summary>
        /// Only bone positions and rotations go back to the setup pose here, while Spine's
        /// SetToSetupPose also returns every slot to its setup attachment.
        /// </summary>
        internal void SetToSetupPose()
        {
            foreach (var b in bones) { b.x = b.setupX; b.y = b.setupY; b.rotation = b.setupRotation; }
        }

        public void UpdateWorldTransform()
        {
            foreach (var b in bones) b.UpdateWorldTransform();
        }
    }

    public class Bone
    {
        internal readonly string name;
        internal readonly Bone parent;
        internal readonly float setupX, setupY, setupRotation;
        internal float x, y, rotation;
        internal float worldX, worldY, worldRotation;

        internal Bone(string name, Bone parent, float x, float y, float rotation)
        {
            this.name = name;
            this.parent = parent;
            setupX = this.x = x;
            setupY = this.y = y;
            setupRotation = this.rotation = rotation;
        }

        /// <summary>
        /// World position and rotation follow from the parent's alone, with none of the scale or
        /// shear that Spine's bones carry, and the skeleton updates bones in the order they were
        /// declared.
        /// </summary>
        internal void UpdateWorldTransform()
        {
            if (parent == null) { worldX = x; worldY = y; worldRotation = rotation; return; }
            float r = parent.worldRotation * MathF.PI / 180f;
            worldX = parent.worldX + x * MathF.Cos(r) - y * MathF.Sin(r);
            worldY = parent.worldY + x * MathF.Sin(r) + y * MathF.Cos(r);
            worldRotation = parent.worldRotation + rotation;
        }

        public Vector3 GetWorldPosition(Transform parentTransform) => parentTransform.TransformPoint(new Vector3(worldX, worldY));
    }

    public class Slot
    {
        internal readonly string name;
        internal readonly Bone bone;
        internal readonly List<Attachment> attachments = new List<Attachment>();

        internal Slot(string name, Bone bone, string[] attachmentNames)
        {
            this.name = name;
            this.bone = bone;
            foreach (var n in attachmentNames) attachments.Add(new Attachment(n));
            Attachment = attachments.Count > 0 ? attachments[0] : null;
        }

        public Attachment Attachment { get; set; }
    }

    public class Attachment
    {
        public Attachment(string name) { Name = name; }
        public string Name { get; }
    }
}
