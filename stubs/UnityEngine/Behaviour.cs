// Stand-in for the Unity engine's Behaviour (UnityEngine): a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledValue = true;
		internal bool awoken, started, enableCalled;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
					return;
				enabledValue = value;
				Host.SyncBehaviour(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledValue && gameObject.IsLive && enableCalled; }
		}
	}
}
