/*
 * Republishes Unity's Update and OnApplicationPause callbacks as events, raising each only when
 * subscribed. Overrides must call base, or the events stop firing.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI
{
	public class ViewBase : MonoBehaviour
	{
		public event Action OnUpdate;
		public event Action<bool> ApplicationPause;

		protected virtual void Update()
		{
			if (OnUpdate != null)
			{
				OnUpdate();
			}
		}

		protected virtual void OnApplicationPause(bool paused)
		{
			if (ApplicationPause != null)
			{
				ApplicationPause(paused);
			}
		}
	}
}
