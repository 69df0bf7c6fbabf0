// Stand-in for the Spine runtime's AnimationState and TrackEntry: tracks run in time, loop, complete and raise keyed events (Spine).
using System.Collections.Generic;

namespace Spine {
	public class AnimationState {
		public delegate void EventDelegate (AnimationState state, int trackIndex, Event e);
		public delegate void CompleteDelegate (AnimationState state, int trackIndex, int loopCount);

		public event EventDelegate Event;
		public event CompleteDelegate Complete;
		public float TimeScale = 1;
		public SkeletonData Data;
		List<TrackEntry> tracks = new List<TrackEntry>();
		List<Event> fired = new List<Event>();

		public AnimationState (SkeletonData data) {
			Data = data;
		}

		public TrackEntry SetAnimation (int trackIndex, string animationName, bool loop) {
			while (tracks.Count <= trackIndex) tracks.Add(null);
			TrackEntry entry = new TrackEntry();
			// An unknown name gives an empty one-second animation here (see FindAnimation), unlike
			// Spine, which throws for an animation it cannot find.
			entry.animation = Data.FindAnimation(animationName);
			entry.loop = loop;
			tracks[trackIndex] = entry;
			return entry;
		}

		public TrackEntry GetCurrent (int trackIndex) {
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		public void Update (float delta) {
			delta *= TimeScale;
			for (int i = 0; i < tracks.Count; i++) {
				TrackEntry entry = tracks[i];
				if (entry == null) continue;
				float lastTime = entry.time, time = entry.time += delta, duration = entry.animation.Duration;
				fired.Clear();
				entry.animation.Apply(null, lastTime, time, entry.loop, fired);
				foreach (Event e in fired)
					if (Event != null) Event(this, i, e);
				if (Complete == null) continue;
				if (entry.loop && duration > 0 && (int)(time / duration) > (int)(lastTime / duration))
					Complete(this, i, (int)(time / duration));
				else if (!entry.loop && lastTime < duration && time >= duration)
					Complete(this, i, 1);
			}
		}
	}

	public class TrackEntry {
		public Animation animation;
		public float time;
		public bool loop;
	}
}
