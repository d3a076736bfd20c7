/*
 * Makes an AbstractTimer's expiration date persistent under a key chosen by subclasses. The getter
 * loads it lazily from settings text, and the setter caches it and writes it back.
 */
using System;

namespace Utils.Timer
{
    public abstract class AbstractPersistentTimer : AbstractTimer
    {
        public override DateTime ExpirationDate
        {
            get
            {
                // MinValue means not loaded yet. A missing or unparsable string leaves it at
                // MinValue, since TryParse fails to that, so loading is retried on the next read.
                if (expirationDate == DateTime.MinValue)
                {
                    string dateString = SettingsManager.GetString(SavedDateKey, string.Empty);

                    if (DateTime.TryParse(dateString, out expirationDate))
                    {
                        expirationDate = DateTime.Parse(dateString);
                    }
                }

                return expirationDate;
            }
            set
            {
                expirationDate = value;
                SettingsManager.SetString(SavedDateKey, expirationDate.ToString());
            }
        }

        /// <summary>
        /// Returns null here. Subclasses override it to name their settings key.
        /// </summary>
        public virtual string SavedDateKey { get; }
    }
}
