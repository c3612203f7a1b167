using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A machine's lobby entry, loaded from Resources/RollerInfos/&lt;Name&gt;_RollerInfo: the level
/// that opens each tier, each tier's bet steps and the prefix of its free-spin animator triggers.
/// </summary>
public class MachineRollerInfo : ScriptableObject
{
    [Serializable]
    public class TierBetSteps
    {
        public int Tier;
        public int[] Steps;
    }

    public long Id;
    public string Name;
    public int LevelForTier1;
    public int LevelForTier2;
    public int LevelForTier3;
    public List<TierBetSteps> BetSteps;
    public string FreeSpinsAnimationTriggerPrefix;
}
