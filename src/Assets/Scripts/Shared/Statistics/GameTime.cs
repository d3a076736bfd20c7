/*
 * Keeps a per-game play time in seconds in persistent settings, one counter for each picture set,
 * picture index, difficulty and rotation combination. Init subscribes to the Statistics second
 * tick, and while counting is on, each tick adds one second to the stored value for the current
 * key. StartNewTimer resets that value to zero, while StartContinueGameTimer keeps it. Pause,
 * resume and stop only switch counting or clear the key, so Init must run before any time is
 * counted and Dispose unsubscribes.
 */
using UnityEngine;

namespace Assets.Scripts.Shared.Statistics
{
    public class GameTime : MonoBehaviour
    {
        /// <summary>
        /// Gates onTimerTick; stays false until a Start call, so ticks before a game starts add
        /// nothing.
        /// </summary>
        private bool timerCounting = false;
        /// <summary>
        /// Empty after StopTimer, which makes GetCurrentTime return 0.
        /// </summary>
        string currentGamePlayerPrefsKey;
        public void Init ()
        {
            Statistics.OnTimerSecondTick += onTimerTick;
        }

        public void Dispose()
        {
            Statistics.OnTimerSecondTick -= onTimerTick;
        }

        public void StartNewTimer (string pictureSetAlias, int picIndex, int difficult, bool isRotating)
        {
            // For alias "animals", index 3, difficulty 36 and rotation on, the key is
            // "GameTime_animals_3_36_True", since bool prints as "True" or "False".
            currentGamePlayerPrefsKey = "GameTime_" + pictureSetAlias + "_" + picIndex + "_" + difficult + "_" + isRotating;
            // Reset happens before counting is enabled, so the first tick stores 1.
            SetTime (0);
            Debug.Log ("Statistics GameTime StartNewTimer " + currentGamePlayerPrefsKey);
            timerCounting = true;
        }

        public void StartContinueGameTimer (string pictureSetAlias, int picIndex, int difficult, bool isRotating)
        {
            // Same key format as StartNewTimer, so a continued game keeps adding to the seconds
            // already saved.
            currentGamePlayerPrefsKey = "GameTime_" + pictureSetAlias + "_" + picIndex + "_" + difficult + "_" + isRotating;
            Debug.Log ("Statistics GameTime StartContinueGameTimer " + currentGamePlayerPrefsKey);
            timerCounting = true;
        }

        public void PauseTimer ()
        {
            timerCounting = false;
        }

        public void ResumeTimer ()
        {
            timerCounting = true;
        }

        public void StopTimer ()
        {
            Debug.Log ("Statistics GameTime StopTimer");
            timerCounting = false;
            currentGamePlayerPrefsKey = string.Empty;
        }

        public int GetCurrentTime ()
        {
            if (string.IsNullOrEmpty (currentGamePlayerPrefsKey))
            {
                return 0;
            }
            return SettingsManager.GetInt (currentGamePlayerPrefsKey, 0);
        }

        /// <summary>
        /// Reads any combination's saved time without touching the current key or counting state.
        /// </summary>
        public int GetTimeForPicture (string pictureSetAlias, int picIndex, int difficult, bool isRotating)
        {
            string key = "GameTime_" + pictureSetAlias + "_" + picIndex + "_" + difficult + "_" + isRotating;
            return SettingsManager.GetInt (key, 0);
        }

        void SetTime (int value)
        {
            SettingsManager.SetInt (currentGamePlayerPrefsKey, value);
        }

        void IncreaseTime ()
        {
            // Read, add one and write back on every tick, so the total survives app restarts.
            var currentTimeSeconds = SettingsManager.GetInt (currentGamePlayerPrefsKey, 0);
            int value = currentTimeSeconds + 1;
            SetTime (value);
        }

        void onTimerTick ()
        {
            if (timerCounting)
            {
                IncreaseTime ();
            }
        }
    }
}
