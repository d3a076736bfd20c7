/*
 * Feed section with one button that asks its SocialPictureBuilder for the next page of public
 * photos. Only the overload that takes a builder stores one, and that is the overload
 * SocialPictureBuilder calls.
 */
using System.Collections;
using Game.UI;
using UnityEngine;


public class SectionNextPhoto : MonoBehaviour,IStoreSocialSimpleSection {
	public GameObject btnNextPhoto;

	private SocialPictureBuilder builder;

	public void Init() {
		UIEventListener.Get(btnNextPhoto).onClick = NextClickPhoto;
	}

	public void Init(SocialPictureBuilder _builder){
		builder = _builder;
		UIEventListener.Get(btnNextPhoto).onClick = NextClickPhoto;
	}

	public IEnumerator Reposition() {
		yield return null;
	}

	void NextClickPhoto (GameObject go){
		builder.LoadPublicPhotos ();
	}

	/// <summary>
	/// Called by SocialPictureBuilder when the next section is no longer wanted. It clears the
	/// button handler and destroys the section.
	/// </summary>
	public void Dispose() {
		UIEventListener.Get(btnNextPhoto).onClick = null;
		Destroy(gameObject);
	}
}
