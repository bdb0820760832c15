/*
 * Keeps one static property for each saved player value, as a snapshot that later values are
 * compared against. Every setter is internal, so the snapshot can be read anywhere but changed
 * only from inside the assembly. Being static, one copy lasts for the whole run and holds the type
 * defaults (null strings, false, zero) until it is first filled.
 */
namespace ZombDrive
{
    /// <summary>
    /// What was last written to the save file, like ChangedPlayerDataForServer for the server:
    /// GameController.HasSomethingChanged compares each field with it and writes only when one differs.
    /// </summary>
    public static class ChangedPlayerDataForDisk
    {
        /// <summary>
        /// Starts as null, so it differs from any non-null string until it is first set.
        /// </summary>
        public static string playerMetadata { get; internal set; }
        public static string lastPlayDate { get; internal set; }
        public static string lastRewardReceivedDate { get; internal set; }
        public static string nextGiftReceiveDate { get; internal set; }
        public static bool firstTimePlay { get; internal set; }
        public static bool firstTimeChapterPlay { get; internal set; }
        public static bool adrenalineTutorialShown { get; internal set; }
        public static bool musicOn { get; internal set; }
        public static bool sfxOn { get; internal set; }
        public static bool vibrationsOn { get; internal set; }
        public static bool notificationsOn { get; internal set; }
        public static int engineUpgradeLevel { get; internal set; }
        public static int tireUpgradeLevel { get; internal set; }
        public static int adrenalineTimeUpgradeLevel { get; internal set; }
        public static int shieldUpgradeLevel { get; internal set; }
        public static int fuelTankUpgradeLevel { get; internal set; }
        public static int zombBucks { get; internal set; }
        /// <summary>
        /// A float, so a change is detected only by comparing the exact stored value.
        /// </summary>
        public static float totalDistanceDriven { get; internal set; }
        public static int zombiesHit { get; internal set; }
        public static string chaptersUnlocked { get; internal set; }
        public static string achievements { get; internal set; }
        public static string collectedAchievements { get; internal set; }
        public static int giftsReceived { get; internal set; }
        public static int lastRewardReceived { get; internal set; }
        public static int giftTimeMultiplier { get; internal set; }
        public static int carsSliderSelectedPosition { get; internal set; }
        public static int menuSliderSelectedPosition { get; internal set; }
        public static string shownUpgradeTips { get; internal set; }
        /// <summary>
        /// The snapshot of GameController.doubleZombBucksOn, which IAPManager.ProcessPurchase sets
        /// after the double purchase.
        /// </summary>
        public static bool doubleZombBucksOn { get; internal set; }
    }
}
