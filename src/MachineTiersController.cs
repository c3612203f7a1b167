/*
 * Keeps a per-level index of machine tiers. For each machine, AddMachineTierInfo loads its roller
 * info resource and records a High entry at LevelForTier2 and a Best entry at LevelForTier3.
 * GetOpenMachineTiersByLevel returns the entries recorded for exactly one level. All static
 * members go through the singleton set in the first Awake, so that Awake must run first.
 */
using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine;

public class MachineTiersController : MonoBehaviour {

    private static MachineTiersController instance;
    Dictionary<int, List<MachineTierInfo>> machineTiersByLevelDictionary;

    public static MachineTiersController Instance
    {
        get
        {
            return instance;
        }
    }  
    
    public void Awake()
    {
        // Only the first instance to wake becomes the singleton. Later ones leave their own
        // dictionary null and do not replace it.
        if (instance == null)
        {
            instance = this;
            instance.machineTiersByLevelDictionary = new Dictionary<int, List<MachineTierInfo>>();
        }
    }

    public static void AddMachineTierInfo(long machineId, string machineName)
    {
        // A machine named Foo loads the resource path RollerInfos/Foo_RollerInfo.
        string machineTierResourcePath = string.Format("RollerInfos/{0}_RollerInfo", machineName);
        MachineRollerInfo rollerInfo = Resources.Load<MachineRollerInfo>(machineTierResourcePath);

        MachineTierInfo machineTier = new MachineTierInfo(machineId, MachineTierInfo.MachineTiers.High);
        // Calling this twice for one machine adds duplicate entries. If both tier levels are
        // equal, both entries go into the same level's list.
        instance.addMachineInfoByLevel(rollerInfo.LevelForTier2, machineTier);
        

        machineTier = new MachineTierInfo(machineId, MachineTierInfo.MachineTiers.Best);
        instance.addMachineInfoByLevel(rollerInfo.LevelForTier3, machineTier);
    }

    public static List<MachineTierInfo> GetOpenMachineTiersByLevel(int level)
    {
        List<MachineTierInfo> machineTiers = new List<MachineTierInfo>();
        if (instance.machineTiersByLevelDictionary.ContainsKey(level))
        {
            // Returns the stored list itself, so a caller's changes alter the index; an unknown
            // level gets a new empty list.
            machineTiers = instance.machineTiersByLevelDictionary[level];
        }
        

        return machineTiers;
    }

    /// <summary>
    /// Writes into the singleton's dictionary whichever object it is called on, and creates a
    /// level's list on first use.
    /// </summary>
    void addMachineInfoByLevel(int level, MachineTierInfo machineTierInfo)
    {
        if (!instance.machineTiersByLevelDictionary.ContainsKey(level))
        {
            instance.machineTiersByLevelDictionary.Add(level, new List<MachineTierInfo>());
        }
        instance.machineTiersByLevelDictionary[level].Add(machineTierInfo);
    }
}
