/*
 * Keeps a lookup from SoundType to AudioSource and plays, stops and fades those sources. Start
 * fills the lookup from the AudioSources under this object, using each GameObject's name as the
 * enum member, and pushes the saved volume settings into the mixer. When an InitMachinePayload
 * arrives, InitSoundsForMachine instantiates that machine's sound prefab under this object and
 * rebuilds the lookup from the global sources plus the machine's, with machine sources replacing
 * global ones of the same type. One fade-out at a time is kept in shared fields that StopSound
 * sets and Update advances each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.MessengerPayloads;
using UnityEngine;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UniLinq;
using UnityEngine.Audio;

namespace Assets.Scripts.Managers
{
    public class SoundManager : MonoBehaviour
    {
        [HideInInspector]
        public List<SoundsMapper> SoundsMapping;

        public AudioMixer AudioMixer;

        /// <summary>
        /// Keyed by the enum member parsed from each AudioSource's GameObject name; a machine
        /// source replaces a global source of the same type.
        /// </summary>
        private Dictionary<SoundType, AudioSource> _soundsDictionary;

        /// <summary>
        /// Fade state for a single sound: StopSound with a positive duration overwrites these
        /// fields, so starting a second fade abandons the first.
        /// </summary>
        private bool _isFadingOut;

        private float _fadeTimeSecs;

        private float _currentTimer;

        private float _currentVolume;

        private SoundType _currentSoundType;

        [Serializable]
        public class SoundsMapper
        {
            public AudioClip SoundClip;

            public SoundType Type;
        }

        /// <summary>
        /// Root of the instantiated machine sound prefab, parented to this object; null when no
        /// machine sounds are loaded.
        /// </summary>
        private Transform _machineSoundsTransform;

        /// <summary>
        /// Empty message published at the end of Start, once the global sounds are in the lookup.
        /// </summary>
        public class SoundManagerInitFinishedPayload
        {

        }

        #region Settings

        /// <summary>
        /// Reading returns the saved value, or 1 when none is saved. Writing sends the value to the
        /// mixer's exposed "SoundVolume" parameter and saves it to PlayerPrefs at once.
        /// </summary>
        public float SoundVolume
        {
            get
            {
                return PlayerPrefs.GetFloat("SoundVolume", 1);
            }
            set
            {
                AudioMixer.SetFloat("SoundVolume", value);

                PlayerPrefs.SetFloat("SoundVolume", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Same pattern as SoundVolume, using the "MusicVolume" mixer parameter and preference key.
        /// </summary>
        public float MusicVolume
        {
            get
            {
                return PlayerPrefs.GetFloat("MusicVolume", 1);
            }
            set
            {
                AudioMixer.SetFloat("MusicVolume", value);

                PlayerPrefs.SetFloat("MusicVolume", value);
                PlayerPrefs.Save();
            }
        }

        #endregion

        /// <summary>
        /// Members are matched to GameObject names by Enum.Parse without ignoring case, so Stop and
        /// stop are separate sounds and each AudioSource name must match a member exactly.
        /// Numbering is implicit up to DailyBonusBack, which is fixed at 100, so the members after
        /// it take 101 to 104. Inserting a member above DailyBonusBack shifts the values of the
        /// members below it, which matters to any value stored as a number.
        /// </summary>
        public enum SoundType
        {
            BigWin,
            BigWin2,
            Counter,
            CollectBonus,
            GenericClick,
            Lines,
            Multiplyer,
            Gem1,
            Gem2,
            Gem3,
            SpecialWin,
            SpinHandle,
            SpinMusic1,
            SpinMusic2,
            SpinMusic3,
            Stop,
            WinRow,

            win,
            winloopable,
            JackpotWin,
            TournamentWin,
            BetChange,
            DailyBonusIntro,

            Ambient1,
            Ambient2,
            Ambient3,
            Ambient4,
            Ambient5,
            background,
            free_spins,
            spin1,
            spin2,
            spin3,
            stop,
            stop1,
            stop2,
            stop3,
            stop4,
            stop5,
            enter_bonus,
            bonus_end,
            win_big,
            win_medium,
            win_small,

            CoinShower1Long,
            CounterLoop,
            DefaultButtonPressed,
            GameIntroSoundover,
            LevelUp_Dialog,
            MainLobbySoundtrack,

            JackpotWheelIntro,
            JackpotWinning,
            WheelSpinning_loopable,
            WheelStart,
            WheelStopping_decreasing,
            WinningGeneral,

            StrengthTestBackground,
            StrengthTestHammerStrike,
            StrengthTestIntro,

            JackpotWheelNextWheel,
            JackpotWheelTicketWon,

            JackIamReady,
            BettyAreYouReady,
            JackHelloWinners,

            PinkJackpotWin,
            YellowJackpotWin,

            DiscoWheelIntro,
            DiscoWheelWin,

            WinningQueen,
            
            CounterSingle,

            LeftJackpotPink,

            // DailyBonus
            DailyBonusBack = 100,
            DailyBonusWin,

            LevelIntro,
            LevelWinningGeneral,
            LevelMachineUnlocked
        }

        #region Unity methods

        private void Start()
        {
            // Set audio volume settings in case the value is not default - assign the mixer property after the mixer object has been set so that he AudioMixer.SetFloat will work
            SoundVolume = SoundVolume;
            MusicVolume = MusicVolume;

            _soundsDictionary = new Dictionary<SoundType, AudioSource>();

            // Machine sounds are loaded whenever this message arrives, not here.
            Singleton<IMessenger, Messenger>.Default.Subscribe<InitMachinePayload>(onMachineInitiated);

            //LoadGlobalSounds
            var sounds = GetComponentsInChildren<AudioSource>();
            // Enum.Parse throws if a child's name is not a member, and Add throws if two children
            // map to the same member; either one ends Start before the init message is published.
            foreach (var sound in sounds)
            {
                var audio = sound.GetComponent<AudioSource>();
                if (audio != null)
                {
                    var type = (SoundType)Enum.Parse(typeof(SoundType), sound.name);
                    _soundsDictionary.Add(type, sound);
                }
            }

            Singleton<IMessenger, Messenger>.Default.Publish(new SoundManagerInitFinishedPayload());
        }

        /// <summary>
        /// Runs the load as a coroutine on this object, so the load stops if this object is
        /// disabled or destroyed.
        /// </summary>
        private void onMachineInitiated(InitMachinePayload obj)
        {
            StartCoroutine(InitSoundsForMachine(obj.MachineData.MachineName));
        }

        public void DestroyMachineSounds()
        {
            if (_machineSoundsTransform != null)
            {
                // DestroyImmediate is used rather than Destroy, because Destroy waits until the
                // end of the frame. The GetComponentsInChildren call in InitSoundsForMachine would
                // then still find the old machine's sources and take them as global ones.
                DestroyImmediate(_machineSoundsTransform.gameObject);
                _machineSoundsTransform = null;
            }
        }

        public IEnumerator InitSoundsForMachine(string machineName)
        {
            // Looks up the bundle by the lower-cased machine name; a name missing from
            // LoadedMachines throws before anything is cleared.
            var bundleName = AssetLoader.Instance.LoadedMachines[machineName.ToLower()];
            DestroyMachineSounds();
            _soundsDictionary.Clear();
            // Order matters: the old machine sounds were removed just before this, so the list
            // holds only the global sources, which are added back after the lookup was cleared.
            var globalSounds = GetComponentsInChildren<AudioSource>().ToList();

            //LoadMachineSounds

            GameObject inst = null;
            // Waits for the asset loader to instantiate the prefab named after the machine plus
            // "Sounds"; the callback stores the result in inst, which stays null if nothing was
            // created.
            yield return AssetLoader.Instance.StartCoroutine(AssetLoader.InstantiateGameObjectAsync(bundleName, string.Format("{0}Sounds", machineName), (o) => { inst = o; }));
            // On failure the method ends here, after the lookup was cleared and before the global
            // sources are added back.
            if (inst == null)
            {
                Debug.LogError(string.Format("Can't find sounds for a machine with name: '{0}'", machineName));
                yield break;
            }
            inst.transform.SetParent(transform);
            inst.transform.localPosition = Vector3.zero;

            inst.name = string.Format("{0}Sounds", machineName);
            _machineSoundsTransform = inst.transform;
            var machineSounds = _machineSoundsTransform.GetComponentsInChildren<AudioSource>().ToList();

            //Rebind global sounds
            foreach (var globalSound in globalSounds)
            {
                // The lookup is empty at this point, so the global sources go in first and the
                // machine sources are laid over them below.
                var type = (SoundType) Enum.Parse(typeof (SoundType), globalSound.name);
                _soundsDictionary.Add(type, globalSound);
            }

            //Rebind machine sounds
            var mixer = Resources.Load<AudioMixer>("Sounds/MasterMixer");
            foreach (var machineSound in machineSounds)
            {
                var type = (SoundType)Enum.Parse(typeof(SoundType), machineSound.name);
                Debug.Log(string.Format("Sound: '{0}'; Mixer: '{1}'", machineSound.name, machineSound.outputAudioMixerGroup.name));
                // Each machine source's output group is swapped for the first group in the loaded
                // MasterMixer that matches the current group's name. The machine prefab's sounds
                // then go through the same mixer as the global ones and follow its volume
                // parameters. When nothing matches, the source keeps its original group.
                var targetGroups = mixer.FindMatchingGroups(machineSound.outputAudioMixerGroup.name);
                if (targetGroups != null && targetGroups.Length > 0)
                {
                    machineSound.outputAudioMixerGroup = targetGroups[0];
                }
                // A machine source with the same type as a global one replaces it; for example, a
                // machine child named GenericClick overrides the global GenericClick.
                if (_soundsDictionary.ContainsKey(type))
                {
                    _soundsDictionary[type] = machineSound;
                }
                else
                {
                    _soundsDictionary.Add(type, machineSound);
                }
            }
        }

        /// <summary>
        /// Does nothing unless the fading type has an entry and its source still exists; a
        /// destroyed Unity object compares equal to null.
        /// </summary>
        protected void Update()
        {
            if (!_soundsDictionary.ContainsKey(_currentSoundType) || _soundsDictionary[_currentSoundType] == null)
            {
                return;
            }

            if (_isFadingOut)
            {
                // Linear fade from the start volume to silence. With a 2 second fade and 0.5
                // seconds elapsed, ratio is 0.25, Lerp gives 0.25 and the volume becomes 0.75. The
                // timer moves on only after this, so the first frame keeps full volume.
                // _fadeTimeSecs is set only when it is positive, so this never divides by zero.
                var ratio = _currentTimer / _fadeTimeSecs;
                if (ratio < 1)
                {
                    var vol = Mathf.Lerp(0f, _currentVolume, ratio);
                    _soundsDictionary[_currentSoundType].volume = _currentVolume - vol;
                }
                else
                {
                    // Once the ratio reaches 1 the source is stopped and its volume set back to 1,
                    // so the source is left at full volume.
                    _isFadingOut = false;
                    _soundsDictionary[_currentSoundType].Stop();
                    _soundsDictionary[_currentSoundType].volume = 1f;
                }

                _currentTimer += Time.deltaTime;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false and logs when the type has no entry, and returns false without logging
        /// when the entry's source was destroyed. Any fade in progress is cancelled first,
        /// whichever sound it was on; that source keeps its partly faded volume and keeps playing.
        /// </summary>
        public bool PlaySound(SoundType soundType, float volume = 1)
        {
            if (!_soundsDictionary.ContainsKey(soundType))
            {
                Debug.LogError(string.Format("Can't find a sound: '{0}'", soundType));
                return false;
            }

            _isFadingOut = false;
            if (_soundsDictionary[soundType] == null)
            {
                return false;
            }
            _soundsDictionary[soundType].volume = volume;
            _soundsDictionary[soundType].Play();

            return true;
        }

        /// <summary>
        /// Plays one randomly chosen type from those that have an entry and returns it. If none has
        /// an entry, nothing plays and the first argument is returned, so a call with no arguments
        /// throws on the index. With [A, B, C] where only B is mapped, the loop keeps drawing until
        /// it gets B; the loop ends because at least one type is mapped. Random.Range with ints
        /// excludes the upper bound, so every index can be drawn.
        /// </summary>
        public SoundType PlaySound(params SoundType[] soundTypes)
        {
            var soundsExisting = 0;
            foreach (var type in soundTypes)
            {
                if (_soundsDictionary.ContainsKey(type))
                {
                    soundsExisting++;
                }
            }
            if (soundsExisting == 0)
            {
                return soundTypes[0];
            }

            var soundToPlay = soundTypes[UnityEngine.Random.Range(0, soundTypes.Length)];
            while (!_soundsDictionary.ContainsKey(soundToPlay))
            {
                soundToPlay = soundTypes[UnityEngine.Random.Range(0, soundTypes.Length)];
            }
            PlaySound(soundToPlay, 1);
            return soundToPlay;
        }

        /// <summary>
        /// A positive duration only records the fade for Update, which starts from a volume of 1
        /// whatever the source's actual volume is, and it replaces any earlier fade. Zero or a
        /// negative value stops the sound at once, and a missing or destroyed source is ignored.
        /// </summary>
        public void StopSound(SoundType soundType, float fadeOutSeconds = 0f)
        {
            if (fadeOutSeconds > 0)
            {
                _fadeTimeSecs = fadeOutSeconds;
                _currentSoundType = soundType;
                _currentTimer = 0;
                _currentVolume = 1;
                _isFadingOut = true;
            }
            else
            {
                if (_soundsDictionary.ContainsKey(soundType) && _soundsDictionary[soundType] != null)
                {
                    _soundsDictionary[soundType].Stop();
                }
            }
        }

        /// <summary>
        /// Stops every entry in the lookup immediately and leaves the fade flag as it is.
        /// </summary>
        public void StopAllSounds()
        {
            foreach (var sound in _soundsDictionary)
            {
                sound.Value.Stop();
            }
        }

        #endregion
    }
}
