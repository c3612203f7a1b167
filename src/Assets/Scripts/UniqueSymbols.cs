namespace Assets.Scripts
{
    /// <summary>
    /// Symbol ids are strings. A regular symbol must not reuse any value here, including the single
    /// letter "B".
    /// </summary>
    public static class UniqueSymbols
    {
        public const string Any = "*";          // this means that any symbol fits here - Normally used on middle row on 1x3, and middle 3 rows on 3x3 and 5x3
        public const string Blank = "#";        // this is a blanl symbol - no payment as blank symbols are not included in combinations
        public const string BlankNew = "B";     // this is also a blanl symbol, can be shifted - no payment as blank symbols are not included in combinations
        public const string Jackpot = "JP";     // this is jackpot symbol - shown visibly, but no payment as jackpot symbols are not included in combinations
    }
}
