/*
 * Feed section with a share button that pops navigation back to MainController and switches it to
 * the MyImagesPagesBuilder pages.
 */
using System.Collections;
using Assets.Scripts.Shared.Engine.UI;
using Game.UI;
using Game.UI.PagesBuilder;
using UnityEngine;


public class SectionSharePhoto : MonoBehaviour,IStoreSocialSimpleSection {
	public GameObject btnSharePhoto;
	
	
	public void Init() {
        UIEventListener.Get(btnSharePhoto).onClick = onSharePhoto;
	}
	
	/// <summary>
	/// Has no layout of its own; it yields once so the builder's layout loop can wait on it like
	/// any other section.
	/// </summary>
	public IEnumerator Reposition() {
		yield return null;
	}
	
    void onSharePhoto(GameObject go)
    {
		// Navigation is popped to MainController before its builder is changed.
		NavigationController.PopViewControllerToView(typeof(MainController));
		MainController.ChangeBuilder (typeof(MyImagesPagesBuilder), null);
    }
	
	public void Dispose() {
		UIEventListener.Get(btnSharePhoto).onClick = null;
		Destroy(gameObject);
	}
}
