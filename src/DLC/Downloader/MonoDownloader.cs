/*
 * A Unity singleton that queues DownloaderTasks keyed by source URL and runs at most
 * _maxActiveTasks of them at once. StartDownload puts a new URL in _scheduled, or returns the task
 * already known for it. Update ticks active tasks, starts scheduled ones in free slots, and drops
 * finished ones once Complete, which is subscribed to each task's taskFinished, has sorted them.
 * Failed tasks marked DownloadBeforeSuccess go to _failed, and a coroutine started in Start moves
 * them back to _scheduled every 60 seconds.
 */
using System.Collections;
using System.IO;
using Assets.Scripts.Shared;
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace DLC.Downloader
{
    public class MonoDownloader : Singleton<MonoDownloader>
    {
		/// <summary>
		/// Attempts count up in DownloaderTask.Start, and a failure is final once the count exceeds
		/// 5, so a retried task runs at most six times.
		/// </summary>
		public const int MAX_ATTEMPTS_TO_LOAD = 5;

        bool needWorkCorutine = false;
        public int ActiveTasks
        {
            get { return _active.Count; }
        }

        public int TotalTasks
        {
            get { return ActiveTasks + _scheduled.Count + _failed.Count; }
        }

        /// <summary>
        /// The summed progress of unstopped active tasks, divided by all tracked tasks, with
        /// scheduled and failed ones counting as 0. Example: active tasks at 0.5 and 0.3 with 3
        /// scheduled give 0.8 / 5 = 0.16.
        /// </summary>
        public float OverallProgress
        {
            get
            {
                float progress = 0;

                foreach (var task in _active.Values)
                {
                    if (!task.Stopped)
                        progress += task.Thread.progress;
                }

                if (TotalTasks > 0)
                    progress = progress / TotalTasks;
                return progress;
            }
        }

        private bool HasScheduledTasks
        {
            get { return _scheduled.Count > 0; }
        }

        private void Start()
        {
            needWorkCorutine = true;
            StartCoroutine(AddFailedToShedule());
        }

        [SerializeField] private int _maxActiveTasks = 5;

        private OrderedMap<string, DownloaderTask> _scheduled = new OrderedMap<string, DownloaderTask>();
        private Dictionary<string, DownloaderTask> _active = new Dictionary<string, DownloaderTask>();
        private Dictionary<string, DownloaderTask> _failed = new Dictionary<string, DownloaderTask>();
        /// <summary>
        /// URLs finished during this frame. Update disposes and clears them, so HasTask reports a
        /// finished URL only until then.
        /// </summary>
        private readonly List<string> _completed = new List<string>();


        public DownloaderTask StartDownload(string from, string to, System.Action<DownloaderTask> callback = null)
        {
            DownloaderTask task = new DownloaderTask(from, to);
            return StartDownload(task, callback);
        }

        /// <summary>
        /// Returns null for a null task or empty paths. A new URL gets its target directory
        /// created, a place in _scheduled and Complete on taskFinished. A known URL returns the
        /// tracked task from GetTask, and the passed task is never run. Any callback goes on
        /// taskFinishedSucsess of the returned task.
        /// </summary>
        public DownloaderTask StartDownload(DownloaderTask task, System.Action<DownloaderTask> callback = null)
        {
            if(task == null || string.IsNullOrEmpty(task.From) || string.IsNullOrEmpty(task.To))
                return null;
            
            DownloaderTask resultTask;

            if (!HasTask(task.From))
            {
                resultTask = task;

                Directory.CreateDirectory(Path.GetDirectoryName(resultTask.To));

                _scheduled.Add(resultTask.From, resultTask);
                resultTask.taskFinished += Complete;
            }
            else
            {
                resultTask = GetTask(task.From);
            }
            
            if(callback != null)         
                resultTask.taskFinishedSucsess += callback;

            return resultTask;
        }

        public DownloaderTask GetTask(string key)
        {
            // Looks in _scheduled, then _active, then _failed. _completed is not searched, so a
            // URL finished this frame gives null.
            return _scheduled.ContainsKey(key) ? _scheduled.GetItem(key) : _active.ContainsKey(key) ? _active[key] : _failed.ContainsKey(key) ? _failed[key] : null;
        }

        /// <summary>
        /// Ticking active tasks fires Complete, which only records URLs. Removal and disposal wait
        /// until after that loop, because a Dictionary cannot change while it is being enumerated.
        /// Tasks started here are first ticked next frame.
        /// </summary>
        private void Update()
        {
            if (ActiveTasks > 0)
            {
                foreach (var task in _active.Values)
                {
                    task.Update();
                }
            }

            while (HasScheduledTasks && ActiveTasks < _maxActiveTasks)
            {
                StartTask(_scheduled.First());
            }

            // Failed tasks leave _active but are not disposed, so the retry coroutine can start
            // them again.
            foreach (var task in _failed.Values)
            {
                _active.Remove(task.From);
            }

            foreach (var key in _completed)
            {
                _active[key].Dispose();
                _active.Remove(key);
            }
                

            _completed.Clear();
        }

        /// <summary>
        /// Does nothing for an untracked URL. StopTask disposes the task and clears its events, so
        /// no finish callback runs.
        /// </summary>
        public void StopDownload(DownloaderTask task)
        {
            if (HasTask(task.From))
            {
                task.StopTask();

                _active.Remove(task.From);
                _scheduled.Remove(task.From);
                _completed.Remove(task.From);
                _failed.Remove(task.From);
            }
        }

        /// <summary>
        /// Success, more than MAX_ATTEMPTS_TO_LOAD attempts, or a stop ends the task; a failure
        /// that should be retried goes to _failed.
        /// </summary>
        private void Complete(DownloaderTask task)
        {
            if (task.IsSuccesfull || task.CurrentAttempt > MAX_ATTEMPTS_TO_LOAD || task.Stopped)
            {
                _completed.Add(task.From);
            }
            else if (task.DownloadBeforeSuccess)
            {
                Debug.Log("Add to failed " + task.From);
                _failed.Add(task.From, task);
            }
        }

        /// <summary>
        /// Runs while needWorkCorutine is true, which Start sets. Each pass reschedules retryable
        /// failures, and their next Start adds an attempt and opens a new request.
        /// </summary>
        private IEnumerator AddFailedToShedule()
        {
            while (needWorkCorutine)
            {
                foreach (DownloaderTask task in _failed.Values)
                {
                    if (task.DownloadBeforeSuccess)
                    {
                        _scheduled.Add(task.From, task);
                    }
                }

                _failed.Clear();
                yield return new WaitForSeconds(60f);

            }
        }

        /// <summary>
        /// Checked again so that a full slot leaves the task scheduled.
        /// </summary>
        private void StartTask(DownloaderTask task)
        {
            if (ActiveTasks < _maxActiveTasks)
            {
                _scheduled.Remove(task.From);
                _active.Add(task.From, task);

                task.Start();
            }
        }

        // Check if a task is scheduled, it is active, it is awaiting retry or it has been completed
        public bool HasTask(string key)
        {
            return
                _active.ContainsKey(key) ||
                _scheduled.ContainsKey(key) ||
                _failed.ContainsKey(key) ||
                _completed.Contains(key);
        }

    }
}
