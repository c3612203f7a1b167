using System.Globalization;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Number formats for coins and prices.
    /// </summary>
    public static class StringFormatHelper
    {
        private static readonly string[] Units = { "K", "M", "B", "T" };

        /// <summary>
        /// Whole number with thousands separators, e.g. 1,234,567.
        /// </summary>
        public static string FormatComma(double value)
        {
            return value.ToString("#,0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Below the threshold the full amount with separators; from it on, shortened to K, M, B or
        /// T with up to two decimals, e.g. 12,500,000 gives 12.5M.
        /// </summary>
        public static string FormatMoneyOverThreshold(long value, long threshold = 1000000)
        {
            if (value < threshold || value < 1000)
            {
                return FormatComma(value);
            }
            double shortened = value;
            var unit = -1;
            while (shortened >= 1000 && unit < Units.Length - 1)
            {
                shortened /= 1000;
                unit++;
            }
            return shortened.ToString("0.##", CultureInfo.InvariantCulture) + Units[unit];
        }

        /// <summary>
        /// A dollar price, e.g. $4.99; whole prices drop the cents unless they are forced.
        /// </summary>
        public static string FormatPriceDollar(float price, bool forceCents)
        {
            var format = forceCents || price % 1 != 0 ? "0.00" : "0";
            return "$" + price.ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
