/*
 * Keeps the signed-in player's session, version, balance, experience, level and daily-bonus state,
 * and turns every assignment into a GUI update message through BaseModel.NotifyPropertyChanged.
 * Build creates a fresh model with starting values, while Init replays every stored value so that
 * screens subscribing afterwards receive the full state. The nested DailyBonusDataModel follows
 * the same pattern; it is filled either with defaults or from a DailyBonusDataJson, and the outer
 * Init replays it. Each setter publishes before it stores, so during publishing the message
 * payload, not the property, carries the new value.
 */
using Assets.Scripts.Bindings;
using Assets.Scripts.Infra;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.Managers;
using Assets.Scripts.Network;
using UnityEngine;

namespace Assets.Scripts.Models
{
    public class UserModel : BaseModel
    {
        private string _sessionId;
        public string SessionId
        {
            get
            {
                return this._sessionId;
            }

            set
            {
                // The key matches the property name. NotifyPropertyChanged drops a null string,
                // but an empty string is still published.
                NotifyPropertyChanged<string>("SessionId", value);
                this._sessionId = value;
            }
        }

        private bool _isNewUser;
        public bool IsNewUser
        {
            get
            {
                return this._isNewUser;
            }

            set
            {
                NotifyPropertyChanged<bool>("IsNewUser", value);
                this._isNewUser = value;
            }
        }

        private string _minVersion;
        public string MinVersion
        {
            get
            {
                return this._minVersion;
            }

            set
            {
                NotifyPropertyChanged<string>("MinVersion", value);
                this._minVersion = value;
            }
        }

        private double _currentBalance;
        public double CurrentBalance
        {
            get
            {
                return this._currentBalance;
            }

            set
            {
                NotifyPropertyChanged<double>("CurrentBalance", value);
                this._currentBalance = value;
            }
        }

        private double _currentXp;
        public double CurrentXP
        {
            get
            {
                return this._currentXp;
            }

            set
            {
                NotifyPropertyChanged<double>("CurrentXP", value);
                this._currentXp = value;
                // The percentage is read after the new XP is stored, and assigning it publishes a
                // second message, so every XP change produces a CurrentXP update followed by a
                // LevelProgressPercentage update.
                this.LevelProgressPercentage = ExperienceSyncManager.Instance.GetExperiencePercentValue();
            }
        }

        private int _level;
        public int Level
        {
            get
            {
                return this._level;
            }

            set
            {
                // The level is published as text, so the payload type is string rather than int;
                // for example, level 7 goes out as "7", and listeners must subscribe for string
                // payloads.
                NotifyPropertyChanged("Level", value.ToString());
                this._level = value;
            }
        }

        private float _levelProgressPercentage;
        public float LevelProgressPercentage
        {
            get
            {
                return this._levelProgressPercentage;
            }

            set
            {
                NotifyPropertyChanged("LevelProgressPercentage", value);
                this._levelProgressPercentage = value;
            }
        }

        private string _facebookId;
        public string FacebookID 
        { 
            get
            {
                return this._facebookId;
            } 
            
            set
            {
                NotifyPropertyChanged("FacebookID", value);
                this._facebookId = value;
            }
        }

        private DailyBonusDataModel _dailyBonus;
        public DailyBonusDataModel DailyBonus
        {
            get
            {
                return _dailyBonus;
            }
            set
            {
                NotifyPropertyChanged("DailyBonus", value);
                _dailyBonus = value;
            }
        }

        private WheelData[] _dailyWheel;
        public WheelData[] DailyWheel
        {
            get
            {
                return _dailyWheel;
            }

            set
            {
                // This value is published under the "DailySpin" key, not under the property's
                // name.
                NotifyPropertyChanged("DailySpin", value);
                _dailyWheel = value;
            }
        }

        /// <summary>
        /// Besides creating the object, every assignment here publishes a message, and the XP
        /// assignment also queries ExperienceSyncManager.Instance. Level and DailyWheel keep their
        /// type defaults of 0 and null.
        /// </summary>
        public static UserModel Build()
        {
            UserModel result = new UserModel();
            result.CurrentBalance = 0;
            result.CurrentXP = 0;
            result.FacebookID = string.Empty;
            result.IsNewUser = true;
            result.MinVersion = Application.version;
            result.SessionId = string.Empty;
            result.DailyBonus = DailyBonusDataModel.Build();
            return result;
        }

        /// <summary>
        /// Fields are reassigned to themselves only to republish them. The XP step recomputes the
        /// level percentage as a side effect, and null strings or a null DailyBonus produce no
        /// message.
        /// </summary>
        public override void Init()
        {
            SessionId = SessionId;
            IsNewUser = IsNewUser;
            MinVersion = MinVersion;
            CurrentBalance = CurrentBalance;
            CurrentXP = CurrentXP;
            Level = Level;
            LevelProgressPercentage = LevelProgressPercentage;
            FacebookID = FacebookID;
            DailyBonus = DailyBonus;
            // Guards the nested replay, since DailyBonus may be null here and calling Init on it
            // would throw.
            if(DailyBonus != null)
                DailyBonus.Init();
        }

        public class DailyBonusDataModel : BaseModel
        {
            private bool _allowDailyBonus;
            public bool AllowDailyBonus
            {
                get
                {
                    return _allowDailyBonus;
                }
                set
                {
                    NotifyPropertyChanged("AllowDailyBonus", value);
                    _allowDailyBonus = value;
                }
            }
            private int _dayOrdinal;
            public int DayOrdinal
            {
                get
                {
                    return _dayOrdinal;
                }
                set
                {
                    NotifyPropertyChanged("DayOrdinal", value);
                    _dayOrdinal = value;
                }
            }

            private double[] _rewardValues;
            public double[] RewardValues
            {
                get
                {
                    return _rewardValues;
                }

                set
                {
                    NotifyPropertyChanged("RewardValues", value);
                    _rewardValues = value;
                }
            }
            /// <summary>
            /// Defaults allow the bonus on day ordinal 1 and leave RewardValues null, so Init
            /// publishes nothing for the rewards until they are assigned.
            /// </summary>
            public static DailyBonusDataModel Build()
            {
                DailyBonusDataModel result = new DailyBonusDataModel();
                result.AllowDailyBonus = true;
                result.DayOrdinal = 1;
                return result;
            }

            /// <summary>
            /// Copies the JSON flags and shares, rather than clones, the WinAmounts array as
            /// RewardValues, so later edits to either array show in both.
            /// </summary>
            public static DailyBonusDataModel FromJson(DailyBonusDataJson json)
            {
                DailyBonusDataModel result = new DailyBonusDataModel();
                result.AllowDailyBonus = json.AllowDailyBonus;
                result.DayOrdinal = json.DayOrdinal;
                result.RewardValues = json.WinAmounts;
                return result;
            }

            public override void Init()
            {
                AllowDailyBonus = AllowDailyBonus;
                DayOrdinal = DayOrdinal;
                RewardValues = RewardValues;
            }
        }
    }
}
