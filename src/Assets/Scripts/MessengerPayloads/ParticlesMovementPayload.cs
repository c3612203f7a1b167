using UnityEngine;

namespace Assets.Scripts.MessengerPayloads
{
    /// <summary>
    /// A particle flight from a jackpot cell (From) to the jackpot holder (To), in world space.
    /// </summary>
    public class ParticlesMovementPayload
    {
        public Vector3 From { get; set; }
        public Vector3 To { get; set; }
    }
}
