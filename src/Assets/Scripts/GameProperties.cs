using Assets.Scripts.Infra;
using Google.ProtocolBuffers.Serialization;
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
        private GameData _gameData;
        private GameSettings _settings;

        /// <summary>
        /// The last configuration the server sent; before any, the saved one, else the defaults in
        /// Resources/GameData.
        /// </summary>
        public GameData GameData
        {
            get
            {
                if (_gameData == null)
                {
                    var builder = ProtocolBuffers.Data.GameData.CreateBuilder();
                    JsonFormatReader.CreateInstance(PlayerPrefs.HasKey(PlayerPrefsKeys.GamePropertiesKey)
                        ? PlayerPrefs.GetString(PlayerPrefsKeys.GamePropertiesKey)
                        : Resources.Load<TextAsset>("GameData").text).Merge(builder);
                    _gameData = builder.Build();
                }
                return _gameData;
            }
            set
            {
                _gameData = value;
                var writer = JsonFormatWriter.CreateInstance();
                writer.WriteMessage(value);
                PlayerPrefs.SetString(PlayerPrefsKeys.GamePropertiesKey, writer.ToString());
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
