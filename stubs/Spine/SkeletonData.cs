// Stand-in for the Spine runtime's SkeletonData, its bone, slot and event data, read from placeholder files in Resources/Spine (Spine).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Spine {
	public class SkeletonData {
		static Dictionary<string, SkeletonData> loaded = new Dictionary<string, SkeletonData>();

		public string name;
		public List<BoneData> bones = new List<BoneData>();
		public List<SlotData> slots = new List<SlotData>();
		public List<Skin> skins = new List<Skin>();
		public List<EventData> events = new List<EventData>();
		public List<Animation> animations = new List<Animation>();

		public static SkeletonData Load (string skeletonName) {
			SkeletonData data;
			if (skeletonName != null && loaded.TryGetValue(skeletonName, out data)) return data;
			data = new SkeletonData();
			data.name = skeletonName;
			string path = Path.Combine(Path.GetDirectoryName(typeof(SkeletonData).Assembly.Location), "Resources", "Spine", skeletonName + ".json");
			if (string.IsNullOrEmpty(skeletonName) || !File.Exists(path)) return data;
			JsonElement root = JsonDocument.Parse(File.ReadAllText(path)).RootElement, list;
			if (root.TryGetProperty("bones", out list))
				foreach (JsonElement b in list.EnumerateArray()) {
					BoneData bone = new BoneData(Text(b, "name"));
					// A parent not listed earlier leaves the bone a root here, where Spine's JSON
					// reader throws.
					if (Text(b, "parent") != null) bone.parent = data.bones.Find(p => p.name == Text(b, "parent"));
					bone.x = Number(b, "x");
					bone.y = Number(b, "y");
					bone.rotation = Number(b, "rotation");
					data.bones.Add(bone);
				}
			if (root.TryGetProperty("slots", out list))
				foreach (JsonElement s in list.EnumerateArray()) {
					SlotData slot = new SlotData(Text(s, "name"));
					slot.boneName = Text(s, "bone");
					slot.attachmentName = Text(s, "attachment");
					data.slots.Add(slot);
				}
			if (root.TryGetProperty("skins", out list))
				foreach (JsonElement s in list.EnumerateArray()) data.skins.Add(new Skin(s.GetString()));
			if (root.TryGetProperty("animations", out list))
				foreach (JsonProperty a in list.EnumerateObject()) {
					Animation animation = new Animation(a.Name, Number(a.Value, "duration"));
					JsonElement keys;
					if (a.Value.TryGetProperty("events", out keys)) {
						EventTimeline timeline = new EventTimeline();
						foreach (JsonElement e in keys.EnumerateArray()) {
							timeline.frames.Add(Number(e, "time"));
							timeline.events.Add(new Event(data.FindEvent(Text(e, "name"))));
						}
						animation.timelines.Add(timeline);
					}
					data.animations.Add(animation);
				}
			loaded[skeletonName] = data;
			return data;
		}

		static string Text (JsonElement e, string key) {
			JsonElement v;
			return e.TryGetProperty(key, out v) ? v.GetString() : null;
		}

		static float Number (JsonElement e, string key) {
			JsonElement v;
			return e.TryGetProperty(key, out v) ? v.GetSingle() : 0;
		}

		public EventData FindEvent (string eventName) {
			EventData e = events.Find(d => d.Name == eventName);
			// An unknown name is added here, where Spine's FindEvent returns null.
			if (e == null) events.Add(e = new EventData(eventName));
			return e;
		}

		public Animation FindAnimation (string animationName) {
			Animation a = animations.Find(d => d.Name == animationName);
			// An unknown name gets an empty one-second animation here, where Spine's FindAnimation
			// returns null.
			if (a == null) animations.Add(a = new Animation(animationName, 1f));
			return a;
		}
	}

	public class BoneData {
		public string name;
		public BoneData parent;
		public float x, y, rotation;

		public BoneData (string name) {
			this.name = name;
		}
	}

	public class SlotData {
		public string name, boneName, attachmentName;

		public SlotData (string name) {
			this.name = name;
		}
	}

	public class EventData {
		public string Name { get; private set; }

		public EventData (string name) {
			Name = name;
		}
	}

	public class Event {
		public EventData Data { get; private set; }

		public Event (EventData data) {
			Data = data;
		}
	}
}
