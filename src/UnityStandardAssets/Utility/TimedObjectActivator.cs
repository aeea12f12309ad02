/*
 * Runs a list of timed actions on target objects when the component wakes. Awake starts a delay
 * coroutine for each Activate, Deactivate or ReloadLevel entry, and uses Destroy's built-in delay
 * for Destroy entries. Call entries fall to the default case and do nothing. The delays use scaled
 * time, so they do not advance while timeScale is 0.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
	public class TimedObjectActivator : MonoBehaviour
	{
		[Serializable]
		public class Entries
		{
			public Entry[] entries;
		}

		[Serializable]
		public class Entry
		{
			public GameObject target;
			public Action action;
			public float delay;
		}

		public enum Action
		{
			Activate,
			Deactivate,
			Destroy,
			ReloadLevel,
			Call
		}

		public Entries entries = new Entries();

		void Awake()
		{
			foreach(var entry in entries.entries) {
				switch(entry.action) {
				case Action.ReloadLevel:
					StartCoroutine(ReloadLevel(entry));
					break;
				case Action.Deactivate:
					StartCoroutine(Deactivate(entry));
					break;
				case Action.Activate:
					StartCoroutine(Activate(entry));
					break;
				case Action.Destroy:
					Destroy(entry.target, entry.delay);
					break;
				default:
					break;
				}
			}
		}

		IEnumerator Activate(Entry entry)
		{
			yield return new WaitForSeconds(entry.delay);
			entry.target.SetActive(true);
		}

		IEnumerator Deactivate(Entry entry)
		{
			yield return new WaitForSeconds(entry.delay);
			entry.target.SetActive(false);
		}

		IEnumerator ReloadLevel(Entry entry)
		{
			yield return new WaitForSeconds(entry.delay);
			// Reloads the currently loaded scene by its index.
			Application.LoadLevel(Application.loadedLevel);
		}
	}
}
