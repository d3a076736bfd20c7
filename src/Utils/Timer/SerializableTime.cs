/*
 * Pairs a DateTime with a string key so it can be saved as text in settings under
 * "SERIALIZED_TIME_" plus the key, then read back. Restore returns a new value rather than
 * changing this one, so callers must use its result. Adding or subtracting a TimeSpan keeps the
 * left operand's key, and subtracting two values gives a TimeSpan that ignores keys. Implicit
 * conversion from DateTime always uses DEFAULT_KEY. Equality needs both value and key to match,
 * while the hash uses only the value, which stays consistent because equal instances share a
 * value.
 */
using System;
using UnityEngine;

namespace Utils.Timer
{
    public struct SerializableTime : IEquatable<object>
    {
        public const string DEFAULT_KEY = "DEFAULT_TIME_KEY";

        private readonly DateTime value;
        /// <summary>
        /// A default-constructed struct has a null key, which the concatenation turns into the bare
        /// prefix.
        /// </summary>
        private string key;

        public SerializableTime(DateTime value, string key = DEFAULT_KEY)
        {
            this.value = value;
            this.key = key;
        }

        public DateTime Value
        {
            get { return value; }
        }

        public string Key
        {
            get { return key; }
        }

        private string serializationKey
        {
            // A key of "piggy" stores under "SERIALIZED_TIME_piggy".
            get { return "SERIALIZED_TIME_" + key; }
        }

        public void Store()
        {
            SettingsManager.SetString(serializationKey, value.ToString());
        }

        public SerializableTime Restore()
        {
            // With nothing stored, this instance is returned unchanged. Stored text that
            // DateTime.Parse rejects throws instead.
            string serializedTime = SettingsManager.GetString(serializationKey, string.Empty);

            if (!string.IsNullOrEmpty(serializedTime))
            {
                DateTime dateTime = DateTime.Parse(serializedTime);

                return new SerializableTime(dateTime, Key);
            }

            return this;
        }

        /// <summary>
        /// Assigning a DateTime this way resets the key to DEFAULT_KEY, whatever key the target
        /// had.
        /// </summary>
        public static implicit operator SerializableTime(DateTime value){
            return new SerializableTime (value, DEFAULT_KEY);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SerializableTime))
            {
                return false;
            }

            var time = (SerializableTime) obj;

            return value == time.Value && key == time.Key;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public static SerializableTime operator +(SerializableTime first, TimeSpan second)
        {
            return new SerializableTime(first.Value + second, first.Key);
        }

        public static SerializableTime operator -(SerializableTime first, TimeSpan second)
        {
            return new SerializableTime(first.Value - second, first.Key);
        }

        /// <summary>
        /// Keys are ignored, so times stored under different keys can still be compared.
        /// </summary>
        public static TimeSpan operator -(SerializableTime first, SerializableTime second)
        {
            return first.Value - second.Value;
        }

        public override string ToString()
        {
            // The key is left out, so two values with different keys can print the same.
            return string.Format("[SerializableTime: Value={0}]", Value);
        }
    }
}
