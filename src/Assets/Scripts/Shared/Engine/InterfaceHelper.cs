using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Shared.Engine
{
	// Finds scene objects by an interface their components implement.
	public static class InterfaceHelper
	{
		public static T FindObject<T>() where T : class
		{
			return FindObjects<T>(false).FirstOrDefault();
		}

		public static T[] FindObjects<T>(bool includeInactive) where T : class
		{
			return Object.FindObjectsOfType<MonoBehaviour>(includeInactive).OfType<T>().ToArray();
		}
	}
}
