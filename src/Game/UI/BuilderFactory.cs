/*
 * Base class that keeps the parent GameObject its subclasses build components under.
 */
using UnityEngine;

namespace Game.UI
{
	public abstract class BuilderFactory
	{
		protected GameObject componentParent;

		protected BuilderFactory(GameObject componentParent)
		{
			this.componentParent = componentParent;
		}
	}
}
