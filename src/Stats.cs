/*
 * Plain data types hold each car's starting values, per-level increases and int-keyed upgrade
 * price tables. CarStats groups one stats object per car system under a carId.
 * ChangedPlayerDataForServer is a separate static holder of player progress and settings values.
 * Because its members are static, every part of the assembly shares one copy, and only that
 * assembly can write to it.
 */
using System.Collections.Generic;

namespace ZombDrive
{
    //holds player stat representation. Mostly used to show initial and current stats and prices
    [System.Serializable]
    public class CarStats
    {
        /// <summary>
        /// Links these stats to a particular car; nothing here checks that it is unique.
        /// </summary>
        public string carId;
        public FuelStats fuelStats;
        public ShieldStats shieldStats;
        public TireStats tireStats;
        public EngineStats engineStats;
        public AdrenalineStats adrenalineStats;
    }

    [System.Serializable]
    public class FuelStats
    {
        public int startQty;
        public int consumption;
        public int additionalPerLevel;
        /// <summary>
        /// The constructor stores the dictionary reference it is given, so the caller and this
        /// object share the same table.
        /// </summary>
        public Dictionary<int, int> upgradePrices;
        /// <summary>
        /// Copies each argument into its field without validation, so a null dictionary or negative
        /// numbers are kept as given.
        /// </summary>
        public FuelStats(int startQtyParam, int consumptionParam, int additionalPerLevelParam, Dictionary<int, int> upgradePricesParam)
        {
            startQty = startQtyParam;
            consumption = consumptionParam;
            additionalPerLevel = additionalPerLevelParam;
            upgradePrices = upgradePricesParam;
        }
    }

    [System.Serializable]
    public class ShieldStats
    {
        public int startQty;
        public int additionalPerLevel;
        public Dictionary<int, int> upgradePrices;
        /// <summary>
        /// Unlike fuel, tire and engine stats, shields take no consumption value, only a start
        /// quantity, a per-level increase and prices.
        /// </summary>
        public ShieldStats(int startQtyParam, int additionalPerLevelParam, Dictionary<int, int> upgradePricesParam)
        {
            startQty = startQtyParam;
            additionalPerLevel = additionalPerLevelParam;
            upgradePrices = upgradePricesParam;
        }
    }

    [System.Serializable]
    public class TireStats
    {
        public int startQty;
        public int consumption;
        public int additionalPerLevel;
        public Dictionary<int, int> upgradePrices;
        public TireStats(int startQtyParam, int consumptionParam, int additionalPerLevelParam, Dictionary<int, int> upgradePricesParam)
        {
            startQty = startQtyParam;
            consumption = consumptionParam;
            additionalPerLevel = additionalPerLevelParam;
            upgradePrices = upgradePricesParam;
        }
    }

    [System.Serializable]
    public class EngineStats
    {
        public int startQty;
        public int consumption;
        public int additionalPerLevel;
        /// <summary>
        /// These two percentages are floats, while every other stat value in these types is an int.
        /// </summary>
        public float multiplierReductionPercents;
        public float fuelReductionPercents;
        public Dictionary<int, int> upgradePrices;
        /// <summary>
        /// The arguments map one-to-one, in order, onto the fields; callers must keep the two float
        /// percentages in their parameter positions.
        /// </summary>
        public EngineStats(int startQtyParam, int consumptionParam, int additionalPerLevelParam, float multiplierReductionPercentsParam, float fuelReductionPercentsParam, Dictionary<int, int> upgradePricesParam)
        {
            startQty = startQtyParam;
            consumption = consumptionParam;
            additionalPerLevel = additionalPerLevelParam;
            multiplierReductionPercents = multiplierReductionPercentsParam;
            fuelReductionPercents = fuelReductionPercentsParam;
            upgradePrices = upgradePricesParam;
        }
    }

    [System.Serializable]
    public class AdrenalineStats
    {
        /// <summary>
        /// Adrenaline is measured as a time that grows by timeIncreasePerLevel for each level, not
        /// as a quantity.
        /// </summary>
        public int startTime;
        public int timeIncreasePerLevel;
        public Dictionary<int, int> upgradePrices;
        public AdrenalineStats(int startTimeParam, int timeIncreasePerLevelParam, Dictionary<int, int> upgradePricesParam)
        {
            startTime = startTimeParam;
            timeIncreasePerLevel = timeIncreasePerLevelParam;
            upgradePrices = upgradePricesParam;
        }
    }


    /// <summary>
    /// The state is static, so it lasts for the whole process and is shared by every caller rather
    /// than being held per instance.
    /// </summary>
    [System.Serializable]
    public static class ChangedPlayerDataForServer
    {
        /// <summary>
        /// Until assigned, the string properties here are null, the numbers are zero and the bools
        /// are false.
        /// </summary>
        public static string playerMetadata { get; internal set; }
        public static string carsUnlocked { get; internal set; }
        public static string chaptersUnlocked { get; internal set; }
        public static string collectedAchievements { get; internal set; }
        /// <summary>
        /// Gift counts and gift dates are kept as separate properties, so code that updates one
        /// must also update the other.
        /// </summary>
        public static int giftsReceived { get; internal set; }
        public static string nextGiftReceiveDate { get; internal set; }
        public static string lastPlayDate { get; internal set; }
        public static string lastRewardReceivedDate { get; internal set; }
        /// <summary>
        /// Distance is the only float in this holder; every other counter is an int.
        /// </summary>
        public static float totalDistanceDriven { get; internal set; }
        public static int zombBucks { get; internal set; }
        public static int zombiesHit { get; internal set; }
        public static int engineUpgradeLevel { get; internal set; }
        public static int tireUpgradeLevel { get; internal set; }
        public static int adrenalineTimeUpgradeLevel { get; internal set; }
        public static int shieldUpgradeLevel { get; internal set; }
        public static int fuelTankUpgradeLevel { get; internal set; }
        public static string achievements { get; internal set; }
        public static bool firstTimePlay { get; internal set; }
        public static int giftTimeMultiplier { get; internal set; }
        public static bool firstTimeChapterPlay { get; internal set; }
        public static bool adrenalineTutorialShown { get; internal set; }
        public static string shownUpgradeTips { get; internal set; }
        /// <summary>
        /// The two slider positions store UI selection indexes alongside the progress data.
        /// </summary>
        public static int carsSliderSelectedPosition { get; internal set; }
        public static int menuSliderSelectedPosition { get; internal set; }
        public static bool doubleZombBucksOn { get; internal set; }
    }
}
