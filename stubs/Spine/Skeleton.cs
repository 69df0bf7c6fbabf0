// Stand-in for the Spine runtime's Skeleton, Bone, Slot, Skin and Attachment (Spine).
using System;
using System.Collections.Generic;

namespace Spine {
	public class Skeleton {
		public SkeletonData Data;
		public List<Bone> bones = new List<Bone>();
		public List<Slot> slots = new List<Slot>();
		public Skin skin;

		public Skeleton (SkeletonData data) {
			Data = data;
			foreach (BoneData b in data.bones)
				bones.Add(new Bone(b, b.parent == null ? null : FindBone(b.parent.name)));
			foreach (SlotData s in data.slots) {
				Slot slot = new Slot(s, s.boneName == null ? null : FindBone(s.boneName));
				if (s.attachmentName != null) slot.attachment = new Attachment(s.attachmentName);
				slots.Add(slot);
			}
			UpdateWorldTransform();
		}

		public Bone FindBone (string boneName) {
			foreach (Bone b in bones)
				if (b.Data.name == boneName) return b;
			// An unknown name adds a new parentless bone at the origin here, where Spine's
			// FindBone returns null.
			Bone bone = new Bone(new BoneData(boneName), null);
			bone.UpdateWorldTransform();
			bones.Add(bone);
			return bone;
		}

		public Slot FindSlot (string slotName) {
			foreach (Slot s in slots)
				if (s.Data.name == slotName) return s;
			// An unknown slot is created here, where Spine's FindSlot returns null.
			Slot slot = new Slot(new SlotData(slotName), null);
			slots.Add(slot);
			return slot;
		}

		public void SetSkin (string skinName) {
			// An unknown skin name gives a new empty skin here, where Spine throws.
			SetSkin(Data.skins.Find(s => s.Name == skinName) ?? new Skin(skinName));
		}

		public void SetSkin (Skin newSkin) {
			skin = newSkin;
		}

		public void SetAttachment (string slotName, string attachmentName) {
			FindSlot(slotName).attachment = attachmentName == null ? null : new Attachment(attachmentName);
		}

		public void UpdateWorldTransform () {
			foreach (Bone b in bones) b.UpdateWorldTransform();
		}
	}

	public class Bone {
		public BoneData Data;
		public Bone parent;
		public float x, y, rotation, worldX, worldY, worldRotation;

		public Bone (BoneData data, Bone parent) {
			Data = data;
			this.parent = parent;
			x = data.x;
			y = data.y;
			rotation = data.rotation;
		}

		public float Rotation { get { return rotation; } set { rotation = value; } }
		public float WorldX { get { return worldX; } }
		public float WorldY { get { return worldY; } }

		public void UpdateWorldTransform () {
			if (parent == null) {
				worldX = x;
				worldY = y;
				worldRotation = rotation;
				return;
			}
			double r = parent.worldRotation * Math.PI / 180;
			worldX = parent.worldX + (float)(x * Math.Cos(r) - y * Math.Sin(r));
			worldY = parent.worldY + (float)(x * Math.Sin(r) + y * Math.Cos(r));
			worldRotation = parent.worldRotation + rotation;
		}
	}

	public class Slot {
		public SlotData Data;
		public Bone bone;
		public float r = 1, g = 1, b = 1, a = 1;
		public Attachment attachment;

		public Slot (SlotData data, Bone bone) {
			Data = data;
			this.bone = bone;
		}
	}

	public class Skin {
		public string Name { get; private set; }

		public Skin (string name) {
			Name = name;
		}
	}

	public class Attachment {
		public string Name { get; private set; }

		public Attachment (string name) {
			Name = name;
		}
	}
}
