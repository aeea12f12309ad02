using System;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
	/// <summary>
	/// Keeps the camera a fixed ground distance behind the target, easing its yaw and height toward
	/// the target each frame.
	/// </summary>
	public class SmoothFollow : MonoBehaviour
	{
		// The target we are following
		[SerializeField]
		private Transform target;
		// The distance in the x-z plane to the target
		[SerializeField]
		private float distance = 10.0f;
		// the height we want the camera to be above the target
		[SerializeField]
		private float height = 5.0f;
		/// <summary>
		/// Used with Time.deltaTime as the per-frame lerp fraction. Zero leaves the camera's yaw
		/// unchanged; larger values catch up faster.
		/// </summary>
		[SerializeField]
		private float rotationDamping;
		/// <summary>
		/// Same for height: zero keeps the camera at its current height.
		/// </summary>
		[SerializeField]
		private float heightDamping;

		// Use this for initialization
		void Start() { }

		// Update is called once per frame
		void LateUpdate()
		{
			// Early out if we don't have a target
			if (!target)
				return;

			// Calculate the current rotation angles
			float wantedRotationAngle = target.eulerAngles.y;
			float wantedHeight = target.position.y + height;

			float currentRotationAngle = transform.eulerAngles.y;
			float currentHeight = transform.position.y;

			// Damp the rotation around the y-axis
			currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

			// Damp the height
			currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

			// Convert the angle into a rotation
			var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

			// Set the position of the camera on the x-z plane to:
			// distance meters behind the target
			transform.position = target.position;
			// Only yaw feeds the offset, so it stays level. With distance 10 and yaw 90, the
			// camera sits 10 units along -x from the target.
			transform.position -= currentRotation * Vector3.forward * distance;

			// Set the height of the camera
			transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

			// Always look at the target
			transform.LookAt(target);
		}
	}
}
