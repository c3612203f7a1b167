/*
 * Holds four jackpot amounts and publishes each change as a GUI update under a "Jackpot/"-prefixed
 * key through BaseModel.NotifyPropertyChanged. Every setter publishes the new value first and
 * stores it afterwards. ReInit replays all four current values so that listeners which subscribe
 * later can catch up.
 */
using Assets.Scripts.Bindings;

namespace Assets.Scripts.Models
{
    public class JackpotModel : BaseModel
    {
        private double _mini;

        private double _minor;

        private double _major;

        private double _best;

        public double Mini
        {
            get
            {
                return _mini;
            }

            set
            {
                NotifyPropertyChanged("Jackpot/Mini", value);
                _mini = value;
            }
        }


        public double Minor
        {
            get
            {
                return _minor;
            }

            set
            {
                NotifyPropertyChanged("Jackpot/Minor", value);
                _minor = value;
            }
        }


        public double Major
        {
            get
            {
                return _major;
            }

            set
            {
                NotifyPropertyChanged("Jackpot/Major", value);
                _major = value;
            }
        }


        public double Best
        {
            get
            {
                return _best;
            }

            set
            {
                NotifyPropertyChanged("Jackpot/Best", value);
                _best = value;
            }
        }

        /// <summary>
        /// Each self-assignment runs the setter, which republishes the stored amount without
        /// changing it; doubles are never null, so all four keys are always published.
        /// </summary>
        public void ReInit()
        {
            Mini = Mini;
            Minor = Minor;
            Major = Major;
            Best = Best;
        }

        public override void Init()
        {
            
        }
    }
}
