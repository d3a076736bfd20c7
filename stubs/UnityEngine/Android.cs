// Stand-in for the Unity engine's Android bridge (UnityEngine.AndroidJavaObject/AndroidJavaClass): no device here,
// so calls do nothing and answer default values; a call asking for a Java object gets an inert one. Answered are the
// gallery/camera picker (the picked photo is the file named by GAME_PICKED_IMAGE) and the share intent (its text is logged).
using System;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;
		readonly object[] args;
		string extraText;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			this.args = args;
		}

		public void Call(string methodName, params object[] args)
		{
			if (className == "com.gallery.myimagesgallery.MyImagesGallery" && methodName == "startActivity")
				PickImage();
			else if (methodName == "startActivity" && args[0] is AndroidJavaObject intent && intent.extraText != null)
				Debug.Log("Share: " + intent.extraText);
		}

		// The picker plugin (built with the receiver's name, the photo's path and its cover's path) saves the picked
		// photo to both paths and then messages the receiver; without a picked file the player cancelled.
		void PickImage()
		{
			string picked = Environment.GetEnvironmentVariable("GAME_PICKED_IMAGE");
			if (string.IsNullOrEmpty(picked) || !File.Exists(picked))
				return;
			for (int i = 1; i <= 2; i++)
			{
				Directory.CreateDirectory(Path.GetDirectoryName((string)args[i]));
				File.Copy(picked, (string)args[i], true);
			}
			string receiver = (string)args[0];
			Host.Post(() => GameObject.Find(receiver)?.SendMessage("IsImageFromGalleryChosen", "true"));
		}

		public T Call<T>(string methodName, params object[] args)
		{
			if (methodName == "putExtra" && args[1] is string text)
				extraText = text;
			return Answer<T>();
		}

		// The share chooser hands its intent straight on.
		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (methodName == "createChooser")
				return (T)args[0];
			return Answer<T>();
		}

		public T GetStatic<T>(string fieldName)
		{
			return Answer<T>();
		}

		public void Dispose()
		{
		}

		static T Answer<T>()
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(null) : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
