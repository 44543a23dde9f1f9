namespace Ninja {
    /// <summary>
    /// Static class of const strings, one per achievement or leaderboard; const values are copied
    /// into calling code at compile time, so other assemblies must be rebuilt after a change.
    /// </summary>
    public static class GPGSIds {
        /// <summary>
        /// The costume achievement fields are declared in the order 5, 1, 15, 10, 3, but order has
        /// no effect because each field is read by name.
        /// </summary>
        public const string achievement_try_on_5_ninja_costumes = "ACHIEVEMENT_ID_TRY_ON_5_PLACEHOLDER";
        public const string achievement_try_on_1_ninja_costume = "ACHIEVEMENT_ID_TRY_ON_1_PLACEHOLDER";
        public const string leaderboard_high_scores = "LEADERBOARD_ID_HIGH_SCORES_PLACEHOLDER";
        public const string achievement_try_on_15_ninja_costumes = "ACHIEVEMENT_ID_TRY_ON_15_PLACEHOLDER";
        public const string achievement_try_on_10_ninja_costumes = "ACHIEVEMENT_ID_TRY_ON_10_PLACEHOLDER";
        public const string achievement_try_on_3_ninja_costumes = "ACHIEVEMENT_ID_TRY_ON_3_PLACEHOLDER";
    }
}
