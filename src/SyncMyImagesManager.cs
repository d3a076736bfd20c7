/*
 * Runs a batch of photo downloads, one ServerMyImagesTextures task per photo id, and reports once
 * when the whole batch is done. Tasks queue in _listTask. Each completion moves its task to
 * _finishedTask on success or counts a failure, and the last completion reports whether none
 * failed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SyncMyImagesManager {


	 
	private Dictionary<int, ServerMyImagesTextures> _listTask; 
	private Dictionary<int, ServerMyImagesTextures> _finishedTask; 
	private Action<bool> _onAllFinished;

	private int _countFail;



	public SyncMyImagesManager()
	{
		_listTask = new Dictionary<int,ServerMyImagesTextures> ();
		_finishedTask = new Dictionary<int,ServerMyImagesTextures> ();

	}

	public void AddTask(PostedPhoto photo, Action<ServerMyImagesTextures> onLoadedPhoto)
	{
		// A photo whose id is already queued is skipped, so one id never gets two downloads.
		if (!_listTask.ContainsKey (photo.Id)) {
			ServerMyImagesTextures serverMyImagesTextures = new ServerMyImagesTextures (photo, OnGetServerMyImage, onLoadedPhoto);

			_listTask.Add (photo.Id, serverMyImagesTextures );
		}
	}

	public void AddTasks(List<PostedPhoto> listPhoto, Action<ServerMyImagesTextures> onLoadedPhoto)
	{
		foreach (var photo in listPhoto) {
			AddTask (photo, onLoadedPhoto);
		}
	}

	public void LoadAll(Action<bool> onAllFinished)
	{
		_countFail = 0;
		_onAllFinished = onAllFinished;
		// With nothing queued nothing starts and onAllFinished is never called.
		foreach (var serverTask in _listTask) {
			serverTask.Value.GetServerMyImagesTextures ();
		}
	}
		
		
	private void OnGetServerMyImage(int id, bool isOk)
	{
		Debug.Log ("OnGetServerMyImage id = " + id + " isOk = " + isOk);
		if (!isOk) {
			_countFail++;
		} else {
			_finishedTask[id] = _listTask[id];
		}
		_listTask.Remove (id);

		//если задачи закончились
		if (_listTask.Count == 0) {
			// Example: three tasks with one failing; after the third reply the list is empty and
			// the callback gets false.
			_onAllFinished.CallActionIfNotNull (_countFail == 0);
		}
	}

	public void Dispose()
	{
		_onAllFinished = null;
		DisposeLists (_listTask);
		DisposeLists (_finishedTask);
	}

	void DisposeLists(Dictionary<int, ServerMyImagesTextures> list)
	{
		while (list.Count > 0) {
			var id = list.ElementAt (0).Key;
			list [id].Dispose ();
			list.Remove (id);
		}
	}

}
