/*
 * Implements IDataStorage on Unity's PlayerPrefs, storing bools as 1 or 0 and doubles as
 * invariant-culture text.
 */
using System.Globalization;
using UnityEngine;

namespace TeltaVio.Storage
{
    public class PlayerPrefsStorage : IDataStorage
    {
        public int GetInt(string key)
        {
            return PlayerPrefs.GetInt(key);
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        // PlayerPrefs has no doubles: kept as text so that timestamps keep their precision.
        public double GetDouble(string key)
        {
            double value;
            // A missing key yields null, which TryParse rejects, so the result is 0.0; the
            // invariant culture keeps a comma-decimal locale from misreading the text.
            return double.TryParse(PlayerPrefs.GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0.0;
        }

        public void SetDouble(string key, double value)
        {
            // The round-trip format "R" lets a value such as 1234567890.123 read back exactly.
            PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        public void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
