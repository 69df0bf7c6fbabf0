// Stand-in for Thinksquirrel's CameraShake: shakes the object's transform with decaying offsets, then restores it (CameraShake).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Thinksquirrel.Utilities {
	public class CameraShake : MonoBehaviour {
		public enum ShakeType { CameraMatrix }

		class ShakeState {
			public int numberOfShakes;
			public Vector3 shakeAmount, rotationAmount;
			public float distance, speed, decay, uiShakeModifier, elapsed;
			public bool multiplyByTimeScale;
			public Action callback;
		}

		List<ShakeState> shakes = new List<ShakeState>();
		Vector3 positionOffset, shakenPosition;
		Quaternion rotationOffset = Quaternion.identity, shakenRotation;

		public void Shake (ShakeType shakeType, int numberOfShakes, Vector3 shakeAmount, Vector3 rotationAmount, float distance, float speed, float decay, float uiShakeModifier, bool multiplyByTimeScale, Action callback = null) {
			shakes.Add(new ShakeState { numberOfShakes = numberOfShakes, shakeAmount = shakeAmount, rotationAmount = rotationAmount, distance = distance, speed = speed, decay = decay, uiShakeModifier = uiShakeModifier, multiplyByTimeScale = multiplyByTimeScale, callback = callback });
		}

		/// <summary>
		/// shakeType and uiShakeModifier are ignored here, and the transform always moves, unlike
		/// the library, whose CameraMatrix type shakes the camera's matrix rather than the
		/// transform.
		/// </summary>
		void LateUpdate () {
			if (transform.localPosition == shakenPosition) transform.localPosition -= positionOffset;
			if (transform.localRotation == shakenRotation) transform.localRotation *= Quaternion.Inverse(rotationOffset);
			positionOffset = Vector3.zero;
			Vector3 angles = Vector3.zero;
			foreach (ShakeState s in shakes.ToArray()) {
				s.elapsed += s.multiplyByTimeScale ? Time.deltaTime : Time.unscaledDeltaTime;
				float shake = s.elapsed * s.speed;
				if (shake >= s.numberOfShakes) {
					shakes.Remove(s);
					if (s.callback != null) s.callback();
					continue;
				}
				float wave = Mathf.Sin(shake * Mathf.PI * 2f) * Mathf.Pow(1f - s.decay, Mathf.Floor(shake));
				positionOffset += s.shakeAmount * (s.distance * wave);
				angles += s.rotationAmount * wave;
			}
			rotationOffset = Quaternion.Euler(angles);
			transform.localPosition += positionOffset;
			transform.localRotation *= rotationOffset;
			shakenPosition = transform.localPosition;
			shakenRotation = transform.localRotation;
		}
	}
}
