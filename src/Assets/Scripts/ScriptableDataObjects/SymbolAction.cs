/*
 * Unity-serializable set of effects: a multiplier, respins, a nudge direction, a reel set switch,
 * a sound and one extra action, using enum types from SpecialActionObject.
 */
using ProtocolBuffers.Data;
using System;

namespace Assets.Scripts.ScriptableDataObjects
{
    [Serializable]
    public class SymbolAction
    {
        #region Properties

        public int Multiplier;

        public int Respins;

        public SpecialActionObject.Types.NudgeDirection NudgeDirection;

        public int SwitchReelSet;

        public string Sound;

        public SpecialActionObject.Types.OtherAction ExtraAction;

        #endregion

        #region Ctors

        /// <summary>
        /// Sets neutral defaults: Multiplier 1, zero Respins and SwitchReelSet, the NONE and
        /// NO_ACTION enum values, and an empty Sound rather than null.
        /// </summary>
        public SymbolAction()
        {
            this.Multiplier = 1;
            this.Respins = 0;
            this.NudgeDirection = SpecialActionObject.Types.NudgeDirection.NONE;
            this.ExtraAction = SpecialActionObject.Types.OtherAction.NO_ACTION;
            this.SwitchReelSet = 0;
            this.Sound = string.Empty;
        }

        #endregion
    }
}
