#region

using System;
using System.Collections.Generic;

#endregion

namespace BRIRENEX.Common.Helpers
{
    /// <summary>
    /// Easing curves taking (elapsed time, begin value, change in value, duration) and giving the
    /// value at that time: begin at time 0, begin + change at the duration.
    /// </summary>
    public static class EasingFunctions
    {
        public static readonly Dictionary<EasingFunctionType, Func<float, long, long, float, float>> EasingFuncByType =
            new Dictionary<EasingFunctionType, Func<float, long, long, float, float>>
            {
                { EasingFunctionType.Linear, Linear },
                { EasingFunctionType.CircularIn, CircularIn }
            };

        public static float Linear(float t, long b, long c, float d)
        {
            return c * t / d + b;
        }

        public static float CircularIn(float t, long b, long c, float d)
        {
            t /= d;
            return (float)(-c * (Math.Sqrt(1 - t * t) - 1) + b);
        }
    }
}
