/*
 * Lazily created singleton that exposes persistent boolean preferences, stored in PlayerPrefs as 1
 * or 0. Every setter writes and saves at once. Reads treat any stored value other than 1 as false.
 */
using UnityEngine;

namespace Core
{
    class GlobalSettings
    {
        static GlobalSettings _instance = null;
        GlobalSettings()
        { }
        public static GlobalSettings S
        {
            get
            {
                if (_instance == null)
                    _instance = new GlobalSettings();
                return _instance;
            }
        }

        /// <summary>
        /// Null until the first read or write; after that, sound reads come from this cache and not
        /// from PlayerPrefs.
        /// </summary>
        bool? _soundEnabled;
        public bool soundEnabled
        {
            get 
            {
                if (!_soundEnabled.HasValue)
                {
                    // Defaults to enabled when the key has never been stored.
                    _soundEnabled = PlayerPrefs.GetInt("soundEnabled", 1) == 1;
                }

                return _soundEnabled.Value; 
            }
            set
            {
                _soundEnabled = value;
                PlayerPrefs.SetInt("soundEnabled", value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public bool musicEnabled
        {
            // Read from PlayerPrefs on every access, with no cache.
            get { return PlayerPrefs.GetInt("musicEnabled", 1) == 1; }
            set
            {
                PlayerPrefs.SetInt("musicEnabled", value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public bool machinegunBought
        {
            // Defaults to true when the key has never been stored.
            get { return PlayerPrefs.GetInt("machinegunBought", 1) == 1; }
            set
            {
                PlayerPrefs.SetInt("machinegunBought", value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public bool needAutoContinue
        {
            // Unlike the other flags, this one defaults to false.
            get { return PlayerPrefs.GetInt("needAutoContinue", 0) == 1; }
            set
            {
                PlayerPrefs.SetInt("needAutoContinue", value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }
    }
}
