/*
 * Keeps one AppLocalData record as JSON under the PlayerPrefs key "AppLocalData". The LocalData
 * getter creates and stores a default record when the key is absent, and otherwise deserializes
 * the stored one. Save serializes whichever instance the getter last produced.
 */
using System;
using Assets.Scripts.Infra;
using Assets.Scripts.JsonDataObjects;
using UnityEngine;
using BRIRENEX.Common.Serialization.Json;

namespace Assets.Scripts.Managers
{
    public class LocalSettingsManager : GenericSingleton<LocalSettingsManager>
    {
        private AppLocalData _localData;

        public AppLocalData LocalData
        {
            // Every read replaces _localData with a fresh copy, so edits to an earlier returned
            // instance are lost unless Save runs before the next read.
            get
            {
               
                if (!PlayerPrefs.HasKey("AppLocalData"))
                {
                    _localData = new AppLocalData()
                    {
                        RemoteServerAddress = string.Empty,
                        InstalledAppVersion = string.Empty,
                        InstallDate = new DateTime(),
                        UserPreviousBet = 0,
                        UserCurrentSavedBet =0,
                    };
                    
                    var str = JsonMapper.Default.ToJson(_localData);
                    PlayerPrefs.SetString("AppLocalData", str);
                }
                else
                {
                    var str = PlayerPrefs.GetString("AppLocalData");
                    _localData = JsonMapper.Default.ToObject<AppLocalData>(str);
                }

                return _localData;
            }
        }

        public void Save()
        {
            string str = JsonMapper.Default.ToJson(_localData);
            PlayerPrefs.SetString("AppLocalData", str);
        }
    }
}
