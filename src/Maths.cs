/*
 * Numeric helpers: a linear remap between ranges, clamped 0–1 progress, a one-step angle wrap,
 * shuffling of a sequence, picking a random enum value, and the nearest solid hit along a ray.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Maths {
    public static float GetFloatAsBetween(float knownFloat, float knownMin, float knownMax, float newMin, float newMax) {
        // Example: 5 in the range 0–10 remapped to 100–200 gives 100 + 5*100/10 = 150.
        return newMin + (((knownFloat - knownMin) * (newMax - newMin))/(knownMax - knownMin));
    }

    public static float GetAsZeroToOne(float current, float Time1, float Time2) {
        // Example: current 3 between 2 and 6 gives 0.25. Values before or after the span clamp to
        // 0 or 1.
        float val = (current - Time1)/(Time2 - Time1);
        if(val < 0) {
            val = 0;
        }
        if(val > 1) {
            val = 1;
        }
        return val;
    }

    public static float WrapAngle(float angle){
		if(angle > 360f)
		{
			// Only one 360 is removed, so 800 becomes 440.
			angle = angle - 360;
		}
		else if (angle < -360f)
		{
			angle = angle + 360;
		}
		return angle;
	}

    public static IEnumerable<T> Randomize<T>(this IEnumerable<T> source) {
		System.Random rnd = new System.Random();
		//random orders array, linq style :p
		return source.OrderBy<T, int>((item) => rnd.Next());
	}

    public static T GetRandomEnum<T>() {
        Array values = Enum.GetValues(typeof(T));
        // The integer form of Random.Range excludes its maximum, so every index from 0 to Length−1
        // can be picked.
        T value = (T)values.GetValue(UnityEngine.Random.Range(0,values.Length));
        return value;
    }

    // Like Physics.Raycast, but trigger colliders are passed over, so the hit is the nearest
    // collider that is not a trigger.
    public static bool RaycastSolid(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) {
        hit = new RaycastHit();
        bool found = false;
        foreach (RaycastHit h in Physics.RaycastAll(origin, direction, distance, layerMask)) {
            if (!h.collider.isTrigger && (!found || h.distance < hit.distance)) {
                hit = h;
                found = true;
            }
        }
        return found;
    }
}
