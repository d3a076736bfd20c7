using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace DLC
{
	public class DownloaderTask : IDisposable
	{
		/// <summary>
		/// Fires on success, once attempts exceed 5, or for a task not marked
		/// DownloadBeforeSuccess.
		/// </summary>
		public event Action<DownloaderTask> taskFinishedSucsess;
		/// <summary>
		/// Fires on every finish, including errors and timeouts.
		/// </summary>
		public event Action<DownloaderTask> taskFinished;
		public event Action<float> OnTaskProgressChanged;

		public bool Stopped;
		public float Timeout;
		/// <summary>
		/// An absolute Time.time deadline, set by Start.
		/// </summary>
		private float _downloadingFailTime;

		private Dictionary<string, object> _parameters = new Dictionary<string, object>();

		private int _currentAttempt;

		public bool DownloadBeforeSuccess = true;

		public DownloaderTask(string from, string to)
		{
			_from = from;
			_to = to;
		}

		public int CurrentAttempt
		{
			get { return _currentAttempt; }
		}

		public string From
		{
			get { return _from; }
		}

		public string To
		{
			get { return _to; }
		}

		public Dictionary<string, object> Parameters
		{
			get { return _parameters; }
		}

		public WWW Thread
		{
			get { return _www; }
		}

		public bool Started
		{
			get { return _www != null; }
		}

		public bool Completed
		{
			get { return Started && _www.isDone && _www.progress == 1.0f; }
		}

		public bool Failed
		{
			// Reads _www.error, so it is only valid once Started.
			get { return !String.IsNullOrEmpty(_www.error) || Stopped; }
		}

		public bool IsSuccesfull
		{
			get { return Completed && string.IsNullOrEmpty(_www.error); }
		}

		public float Progress
		{
			get { return _www != null ? _www.progress : 0; }
		}

		/// <summary>
		/// The file is written only when taskFinished has a subscriber; MonoDownloader always adds
		/// Complete.
		/// </summary>
		public void OnTaskFinished()
		{
			if (taskFinished != null)
			{
				if (IsSuccesfull)
				{
					SaveTask();
				}
				taskFinished(this);
			}
		}

		private void OnTaskFinishedSucsess()
		{
			if (taskFinishedSucsess != null)
			{
				if (IsSuccesfull || _currentAttempt > 5 || !DownloadBeforeSuccess)
				{
					taskFinishedSucsess(this);
				}
			}
		}

		public void OnProgressChanged(float value)
		{
			if (OnTaskProgressChanged != null)
			{
				OnTaskProgressChanged(value);
			}
		}

		public DownloaderTask SetParameter(string key, object value)
		{
			if (!_parameters.ContainsKey(key))
			{
				_parameters.Add(key, value);
			}
			else
			{
				_parameters[key] = value;
			}

			return this;
		}

		public void SetParameters(Dictionary<string, object> parameters)
		{
			foreach (string key in parameters.Keys)
			{
				SetParameter(key, parameters[key]);
			}
		}

		/// <summary>
		/// Example: with Timeout 10 and a start at Time.time 100, the task times out after 110;
		/// Timeout 0 never times out.
		/// </summary>
		public void Start()
		{
			_currentAttempt++;

			_downloadingFailTime = Time.time + Timeout;

            _www = new WWW(_from);
		}

		public void StopTask()
		{
			Stopped = true;
			Dispose();
		}

		/// <summary>
		/// After Dispose, _www is null, so later calls do nothing. A timeout raises taskFinished
		/// directly, skipping the file write and taskFinishedSucsess.
		/// </summary>
		public void Update()
		{
			if (Started)
			{
				if (Completed || Failed)
				{
					OnTaskFinished();
					OnTaskFinishedSucsess();
				}
				else if (!_www.isDone && Timeout > 0 && Time.time > _downloadingFailTime)
				{
					Debug.LogError("Task " + _from + " timout!");
					// Stopped is set before taskFinished so that Complete treats the timeout as
					// final.
					Stopped = true;

					if (taskFinished != null)
					{
						taskFinished(this);
					}

					StopTask();
				}
				else
				{
					OnProgressChanged(_www.progress);
				}
			}
		}

		private void SaveTask()
		{
			// A download with zero bytes writes no file.
			if (Completed && _www.bytesDownloaded > 0 && String.IsNullOrEmpty(_www.error))
			{
                File.WriteAllBytes(_to, _www.bytes);

                FileUtils.SetNoBackupFlag(_to);
			}
		}

        public void Dispose()
        {
            if (Started)
            {
                _www.Dispose();
                _www = null;
            }

            _parameters.Clear();

            OnTaskProgressChanged     = null;
            taskFinishedSucsess     = null;
            taskFinished            = null;

        }

		public void DestroyEvent()
		{
			taskFinishedSucsess = null;
		}

		private string _from;
		private string _to;
		private WWW _www;
	}
}
