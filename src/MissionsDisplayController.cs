/*
 * Keeps one MissionDIsplay per mission in the latest MissionsUpdatedPayload. It grows the pool by
 * instantiating a prefab and destroys surplus entries.
 */
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using System.Collections.Generic;

public class MissionsDisplayController : MonoBehaviour
{
    [SerializeField]
    private Transform missionsContainer;

    private List<MissionDIsplay> missionsPool;

    public void Start()
    {
        // The pool is created before subscribing, so the first update always finds a list.
        missionsPool = new List<MissionDIsplay>();
        Singleton<IMessenger, Messenger>.Default.Subscribe<MissionsUpdatedPayload>(missionsUpdated, null, false);
    }

    private void missionsUpdated(MissionsUpdatedPayload payload)
    {
        if(payload.MissionsData == null || payload.MissionsData.Length == 0)
        {
            clearMissions();
            return;
        }

        // Activate and update missions in pool
        for(var i = 0; i < payload.MissionsData.Length; i++)
        {
            // Adds an entry when index i is past the end. Indices rise one at a time, so one add
            // per step keeps the pool exactly long enough.
            if(missionsPool.Count - 1 < i)
                addMission();

            missionsPool[i].UpdateDisplay(payload.MissionsData[i]);
        }

        // clear unused missions
        if(missionsPool.Count > payload.MissionsData.Length)
        { 
           clearMissions(payload.MissionsData.Length);
        }
    }

    /// <summary>
    /// Keeps the first fromIndex entries and destroys the rest; with 5 pooled and 3 missions,
    /// entries 3 and 4 are destroyed.
    /// </summary>
    private void clearMissions(int fromIndex = 0)
    {
        List<MissionDIsplay> tempPool = new List<MissionDIsplay>();
        for(int i = 0; i < fromIndex; i++)
        {
            tempPool.Add(missionsPool[i]);
        }

        for(int i = fromIndex; i < missionsPool.Count; i++)
        {
            Destroy(missionsPool[i].gameObject);
        }

        missionsPool = tempPool;
    }

    private void addMission()
    {
        MissionDIsplay mission = Instantiate(Resources.Load<MissionDIsplay>("Prefabs/Missions/Mission"));
        mission.transform.SetParent(missionsContainer);
        // SetParent keeps the world transform by default, so the local scale is reset to 1.
        mission.transform.localScale = new Vector3(1,1,1);
        missionsPool.Add(mission);
    }
}
