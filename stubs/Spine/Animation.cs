// Stand-in for the Spine runtime's Animation and its event timeline (Spine).
using System.Collections.Generic;

namespace Spine {
	public class Animation {
		public string Name { get; private set; }
		public float Duration;
		public List<Timeline> timelines = new List<Timeline>();

		public Animation (string name, float duration) {
			Name = name;
			Duration = duration;
		}

		public void Apply (Skeleton skeleton, float lastTime, float time, bool loop, List<Event> events) {
			if (loop && Duration > 0) {
				lastTime %= Duration;
				time %= Duration;
			}
			// Only event timelines exist here, so applying an animation poses no bones, unlike
			// Spine.
			foreach (Timeline t in timelines) t.Apply(skeleton, lastTime, time, events, 1);
		}
	}

	public class EventTimeline : Timeline {
		public List<float> frames = new List<float>();
		public List<Event> events = new List<Event>();

		public void Apply (Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha) {
			if (lastTime > time) {
				Apply(skeleton, lastTime, float.MaxValue, firedEvents, alpha);
				lastTime = 0;
			}
			for (int i = 0; i < frames.Count; i++)
				if (frames[i] >= lastTime && frames[i] < time) firedEvents.Add(events[i]);
		}
	}
}
