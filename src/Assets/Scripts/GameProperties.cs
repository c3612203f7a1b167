using System;
using Assets.Scripts.Infra;
using ProtocolBuffers.Data;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// The game's configuration from the server (kept on the device under "GameProperties" for the
    /// next start), the build's settings, and the deep link the app was opened with.
    /// </summary>
    public class GameProperties : GenericSingleton<GameProperties>
    {
        private Game _gameData;
        private GameSettings _settings;

        /// <summary>
        /// The last configuration the server sent; before any, the saved one, else the defaults.
        /// </summary>
        public Game GameData
        {
            get
            {
                if (_gameData == null)
                {
                    _gameData = PlayerPrefs.HasKey(PlayerPrefsKeys.GamePropertiesKey)
                        ? Game.ParseFrom(Convert.FromBase64String(PlayerPrefs.GetString(PlayerPrefsKeys.GamePropertiesKey)))
                        : Game.DefaultInstance;
                }
                return _gameData;
            }
            set
            {
                _gameData = value;
                PlayerPrefs.SetString(PlayerPrefsKeys.GamePropertiesKey, Convert.ToBase64String(value.ToByteArray()));
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// The build's settings, from Resources/GameSettings.
        /// </summary>
        public GameSettings Settings
        {
            get
            {
                _settings = _settings ?? Resources.Load<GameSettings>("GameSettings");
                return _settings;
            }
        }

        public string DeepLinkUrl { get; set; }

        public bool IsFromDeepLink { get; set; }
    }
}
