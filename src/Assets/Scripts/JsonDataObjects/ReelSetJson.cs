/*
 * One reel set read from camelCase JSON keys: arrays of physical and virtual reels, plus winAmount
 * and probability arrays of doubles. Nothing checks that the lengths of these arrays agree.
 */
using BRIRENEX.Common.Serialization.Json;

using BRIRENEX.Common.Extensions;

namespace Assets.Scripts.JsonDataObjects
{
    [JsonDataContract]
    public class ReelSetJson
    {
        #region Properties

        [JsonDataMember(Name = "physicalReels")]
        public PhysicalReelsJson[] PhysicalReels { get; set; }

        [JsonDataMember(Name = "virtualReels")]
        public VirtualReelJson[] VirtualReels { get; set; }

        [JsonDataMember(Name = "winAmount")]
        public double[] WinAmount { get; set; }

        [JsonDataMember(Name = "probability")]
        public double[] Probability { get; set; }

        #endregion
    }
}
