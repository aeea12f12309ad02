/*
 * Destroys its GameObject m_TimeOut seconds after Awake, and first detaches its children when
 * m_DetachChildren is set, so the children are not destroyed with it.
 */
using UnityEngine;

namespace UnityStandardAssets.Utility
{
	public class TimedObjectDestructor : MonoBehaviour
	{
		[SerializeField]
		private float m_TimeOut = 1.0f;
		[SerializeField]
		private bool m_DetachChildren = false;

		void Awake()
		{
			Invoke("DestroyNow", m_TimeOut);
		}

		private void DestroyNow()
		{
			if (m_DetachChildren)
			{
				transform.DetachChildren();
			}
			DestroyObject(gameObject);
		}
	}
}
