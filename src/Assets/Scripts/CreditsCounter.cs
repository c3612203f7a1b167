/*
 * Counts from a start to an end value over a duration along an easing curve, raising ResultUpdate
 * with each larger count. StartCounting shifts the range to begin at zero, shortens the duration
 * for small ranges and starts the run; Update then samples the curve once per frame until the time
 * is up. The event adds the start value back, so listeners see absolute values.
 */
namespace Assets.Scripts
{
    using System;
    using Assets.Scripts.Managers;
    using BRIRENEX.Common.EventArguments;
    using BRIRENEX.Common.Helpers;
    using UnityEngine;

    public class CreditsCounter : MonoBehaviour
    {
        private const float SoundMinTimeBase = 0.01f;

        private long _resultValue, _startValue, _internalEndValue;
        private float _totalTimeSecs, _timer, _soundTimer;
        private bool _isWithSound;
        private float _soundMinTime = SoundMinTimeBase;
        private Func<float, long, long, float, float> _currentEasingFunc = EasingFunctions.EasingFuncByType[EasingFunctionType.Linear];
        
        public event EventHandler<GenericEventArgs<long>> ResultUpdate;

        private long ResultValue
        {
            get
            {
                return this._resultValue;
            }

            set
            {
                // Setting the same value raises nothing; each change reports start plus the new
                // count.
                if (this._resultValue == value)
                {
                    return;
                }

                this._resultValue = value;

                if (this.ResultUpdate == null)
                {
                    return;
                }

                this.ResultUpdate(this, new GenericEventArgs<long>(this._startValue + this._resultValue));
            }
        }

        public bool IsRunning { get; private set; }

        protected void OnDestroy()
        {
            this.ResultUpdate = null;
        }
        
        protected void Update()
        {
            if (!this.IsRunning)
            {
                return;
            }

            float timeFactor = (this._timer) / this._totalTimeSecs;
            
            long result;
            if (timeFactor < 1.0f)
            {
                result = (long)this._currentEasingFunc(this._timer, 0, this._internalEndValue, this._totalTimeSecs);
            }
            else
            {
                result = this._internalEndValue;
                this.IsRunning = false;

                this.PlaySoundCycle();
            }

            // Only increases are stored, so the reported count never goes backwards within a run
            // even if the curve dips.
            if (result > this.ResultValue)
            {
                this.ResultValue = result;

                this.PlaySoundCycle();
            }

            // The timer advances after sampling, so the first frame samples time zero.
            this._timer += Time.deltaTime;
        }

        public void StartCounting(long startValue, long endValue, float timeSecs, EasingFunctionType easingFunction = EasingFunctionType.Linear, bool isWithSound = true, SoundManager.SoundType soundType = SoundManager.SoundType.Counter)
        {
            this._startValue = startValue;
            this._totalTimeSecs = timeSecs;
            this._currentEasingFunc = EasingFunctions.EasingFuncByType[easingFunction];
            this._isWithSound = isWithSound;
            
            this._timer = 0;
            // _startValue is already set, so if the previous run left a nonzero count this reset
            // reports the new start value.
            this.ResultValue = 0;
            this._internalEndValue = endValue - startValue;

            //check if updating interval is too short - than fix the ending time; //magic number: because in onr token it take about 50 ms and in 5 tokens 250
            float updatingIntervalMs = (this._totalTimeSecs * 1000) / this._internalEndValue; 
            const float MaxUpdatingIntervalMs = 50;
            if (updatingIntervalMs > MaxUpdatingIntervalMs)
            {
                //normalize ending time with updating interval, additional factor in MaxUpdatingIntervalMs required to remove unstable time in updating interval
                this._totalTimeSecs = this._internalEndValue * (MaxUpdatingIntervalMs / 1000); 
            }

            float soundTime = this._totalTimeSecs;
            // At least 1.5 s gives a threshold of 0.03, at least 0.995 s gives 0.01, and shorter
            // runs 0.
            if (soundTime >= 1.5f)
            {
                this._soundMinTime = 0.03f;
            }
            else if (soundTime >= SoundMinTimeBase + 0.985f)
            {
                this._soundMinTime = SoundMinTimeBase;
            }
            else
            {
                this._soundMinTime = 0;
            }

            this._soundTimer = this._soundMinTime; //for start the sound from first tick

            this.IsRunning = true;

            // An end at or below the start stops the run at once, with no count beyond zero.
            if (this._internalEndValue <= 0)
            {
                this._internalEndValue = 0;
                this.IsRunning = false;
            }
        }

        public void Reset()
        {
            this.IsRunning = false;
            this._startValue = 0;
            this._internalEndValue = 0;

            this._totalTimeSecs = 0;
            this._timer = 0;
        }

        private void PlaySoundCycle()
        {
            // The sound timer resets once it reaches _soundMinTime and otherwise gains this
            // frame's time; with a threshold of 0 it resets on every call.
            if (this._isWithSound)
            {
                if (this._soundTimer >= this._soundMinTime)
                {
                    this._soundTimer = 0;
                }
                else
                {
                    this._soundTimer += Time.deltaTime;
                }
            }
        }
    }
}
