/*
 * Message payload wrapping an array of mission data, set once at construction.
 */
using Assets.Scripts.JsonDataObjects;

public class MissionsUpdatedPayload
{
    public MissionsUpdatedPayload(MissionDataJson[] data)
    {
        MissionsData = data;
    }

    public MissionDataJson[] MissionsData { get; private set; }
}
