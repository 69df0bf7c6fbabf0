/*
 * Declares the contract a timeline implements to apply itself to a skeleton between a previous and
 * a current time.
 */
using System.Collections.Generic;
using UnityEngine;

using Event = Spine.Event;

namespace Spine {
	public interface Timeline {
		void Apply (Skeleton skeleton, float lastTime, float time, List<Event> events, float alpha);
	}
}
