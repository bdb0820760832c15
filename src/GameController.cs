/*
 * Holds the player's progress and the car tuning numbers for the whole game in one object that
 * survives scene loads. It turns them into gameplay values such as upgrade prices, health, fuel,
 * adrenaline time, money multiplier marks and daily rewards. Progress lives in plain fields,
 * several of which hold JSON object text (chapters, cars, achievements, tips, metadata); small
 * helpers edit that text by parsing it, changing it and serializing it again. Start loads the
 * encrypted, checksummed local save, then builds per-car stats from inspector settings and
 * overwrites their price tables, and the getters need that step done first. SaveGame writes to
 * disk only when a field differs from a static disk snapshot and, when the player is logged in to
 * Facebook, pushes changed fields to the server, rolling back that server snapshot if the request
 * fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using System.Security.Cryptography;
using System.IO;
using System.Reflection;

namespace ZombDrive
{
	/// <summary>
	/// Singleton MonoBehaviour reached through instance. Other scripts read and write its public
	/// fields directly, so those fields are the shared game state, and the methods only derive
	/// values from them or move them to and from storage.
	/// </summary>
	public class GameController : MonoBehaviour
	{
		/// <summary>
		/// Set by the first GameController to wake. Later copies destroy their GameObject, so
		/// callers should go through this reference rather than a scene lookup.
		/// </summary>
		public static GameController instance;
		/// <summary>
		/// Used by the InvokeRepeating call in Start as both the first delay and the repeat period,
		/// in seconds.
		/// </summary>
		public int periodicSaveGameIntervalSeconds;
		public int giftAmountMin;
		public int giftAmountMax;
		public int giftTimeIfNotDoubled;
		public bool developmentMode;
		
		//properties that change
		[NonSerialized] public string playerMetadata;
		/// <summary>
		/// Timestamp text in "yyyy-MM-dd HH:mm:ss" form. SaveGame overwrites it with the current
		/// time every time it writes the file.
		/// </summary>
		[NonSerialized] public string lastPlayDate;
		/// <summary>
		/// Streak day of the last daily reward taken, from 1 to 7. WhichDailyRewardIsReady adds one
		/// to it when the player returns on the next calendar day.
		/// </summary>
		[NonSerialized] public int lastRewardReceived;
		/// <summary>
		/// Parsed with Convert.ToDateTime by the daily reward checks, so it must stay in a format
		/// the current culture can read. Only its date part is compared.
		/// </summary>
		[NonSerialized] public string lastRewardReceivedDate;
		[NonSerialized] public string nextGiftReceiveDate;
		[NonSerialized] public int giftTimeMultiplier;
		/// <summary>
		/// Upgrade levels start at 1 and are shared by all cars. Every stat, price and max-level
		/// method reads these fields, not the per-car levels stored in carsUnlocked.
		/// </summary>
		[NonSerialized] public int engineUpgradeLevel;
		[NonSerialized] public int tireUpgradeLevel;
		[NonSerialized] public int adrenalineTimeUpgradeLevel;
		[NonSerialized] public int shieldUpgradeLevel;
		[NonSerialized] public int fuelTankUpgradeLevel;
		[NonSerialized] public int zombBucks;
		[NonSerialized] public float totalDistanceDriven;
		[NonSerialized] public int zombiesHit;
		/// <summary>
		/// JSON object text keyed by chapter scene name. Each value holds lastDistanceDriven,
		/// completed, zombiesHit and PathsShown, and ChangeChaptersUnlockedFields creates that
		/// entry.
		/// </summary>
		[NonSerialized] public string chaptersUnlocked;
		/// <summary>
		/// JSON object text mapping an achievement id, written as a string, to true once collected
		/// and false while it waits to be collected.
		/// </summary>
		[NonSerialized] public string achievements;
		[NonSerialized] public string collectedAchievements;
		/// <summary>
		/// JSON object text mapping a car id to that car's five upgrade levels, each starting at 1.
		/// </summary>
		[NonSerialized] public string carsUnlocked;
		[NonSerialized] public int giftsReceived;
		[NonSerialized] public bool musicOn;
		[NonSerialized] public bool sfxOn;
		[NonSerialized] public bool vibrationsOn;
		[NonSerialized] public bool notificationsOn;
		/// <summary>
		/// SaveGame always writes false for this key, so a save file it writes reads back as false
		/// whatever this field held.
		/// </summary>
		[NonSerialized] public bool firstTimePlay;
		[NonSerialized] public bool firstTimeChapterPlay;
		[NonSerialized] public bool adrenalineTutorialShown;
		[NonSerialized] public int carsSliderSelectedPosition;
		[NonSerialized] public int menuSliderSelectedPosition;
		[NonSerialized] public string adRewardNetworkErrorMessage = "When you're not connected to the internet \n we can't send you the gifts";
		[NonSerialized] public string notLoggedInError = "Please open Zombook and log in with your Facebook account to receive gifts";
		[NonSerialized] public string noAdsMessage = "Sorry, but we have run out of ads today";
		[NonSerialized] public string notEnoughZombBucksMessage = "YOUR PAYMENT IS DECLINED:\nNOT ENOUGH ZOMB BUCKS";
		/// <summary>
		/// Filled in Awake; GetRandomTipsText picks from it.
		/// </summary>
		[NonSerialized] public List<string> tipsTexts = new List<string>();
		/// <summary>
		/// JSON object text mapping a tip id to whether that tip was shown; see the upgrade tip
		/// helpers below.
		/// </summary>
		[NonSerialized] public string shownUpgradeTips = String.Empty;
		[NonSerialized] public string fbFullName = String.Empty;
		[NonSerialized] public string playerName = String.Empty;
		/// <summary>
		/// Key into carStats for every stat and price getter. It must name a car present in
		/// carStatsSettings, or those getters throw KeyNotFoundException.
		/// </summary>
		[NonSerialized] public string selectedCarId = "car1";
		[NonSerialized] public bool doubleZombBucksOn;
		/// <summary>
		/// Built in Start from carStatsSettings and keyed by carId. It stays empty until Start has
		/// run.
		/// </summary>
		[NonSerialized] public Dictionary<string, CarStats> carStats = new Dictionary<string, CarStats>();
		/// <summary>
		/// Inspector-edited source for carStats. Each entry's carId must be unique, because Start
		/// adds the entries with Dictionary.Add.
		/// </summary>
		public List<CarStats> carStatsSettings = new List<CarStats>();

		/// <summary>
		/// Appended after a slash to the save and load endpoint paths.
		/// </summary>
		[NonSerialized] public string serverAPIKey = "YOUR_SERVER_API_KEY";
		/// <summary>
		/// Base address for every request; the paths under /api/ are appended to it.
		/// </summary>
		[NonSerialized] public string serverUrl = "https://zombrunapi.example";
		/// <summary>
		/// Session-only flag, not saved. DailyRewardReady returns false while it is set.
		/// </summary>
		[NonSerialized] public bool dailyRewardReceived = false;
		public int shieldDamageFromTree;
		public int engineDamageFromTree;
		public int tireDamageFromTree;
		public int shieldDamageFromRock;
		public int engineDamageFromRock;
		public int tireDamageFromRock;
		public int shieldDamageFromBarrel;
		public int engineDamageFromBarrel;
		public int tireDamageFromBarrel;
		public int shieldDamageFromBarrelBlue;
		public int engineDamageFromBarrelBlue;
		public int tireDamageFromBarrelBlue;
		public int shieldDamageFromBarrelGreen;
		public int engineDamageFromBarrelGreen;
		public int tireDamageFromBarrelGreen;	
		public int shieldDamageFromCone;
		public int engineDamageFromCone;
		public int tireDamageFromCone;
		public int shieldDamageFromRoadBlocker1;
		public int engineDamageFromRoadBlocker1;
		public int tireDamageFromRoadBlocker1;
		public int shieldDamageFromRoadBlocker2;
		public int engineDamageFromRoadBlocker2;
		public int tireDamageFromRoadBlocker2;
		/// <summary>
		/// These three counts are filled by SetupData after a local or server load. The add and set
		/// methods below do not refresh them.
		/// </summary>
		[NonSerialized] public int achievementsCount;
		[NonSerialized] public int collectedAchievementsCount;
		[NonSerialized] public int carsUnlockedCount;
		[NonSerialized] public int randomCalculatedZombBucksRewardAmount;
		[NonSerialized] public bool defaultToGarage;
		[NonSerialized] public bool openShopPanel;
		[NonSerialized] public string currentlyActiveChapterName;
		/// <summary>
		/// Set after any successful reply to the load request, even an empty one. DailyRewardReady
		/// stays false until then.
		/// </summary>
		[NonSerialized] public bool dataLoadedFromServer = false;
		/// <summary>
		/// Server time converted to local time by GetServerTimeCoroutine. It keeps DateTime's
		/// default value until that request succeeds.
		/// </summary>
		[NonSerialized] public DateTime localTimeFromServerTime;
		/// <summary>
		/// Updated by CheckInternetConnection on every reply and on every failure.
		/// </summary>
		[NonSerialized] public bool isConnected;

		[NonSerialized] public bool chapterEndToGarage;
		[NonSerialized] public float playerStartPosition;
		[NonSerialized] public int playerInitialHealth;
		[NonSerialized] public int moneyForZombieKill;
		[NonSerialized] public int damageFromRock;
		[NonSerialized] public int damageFromBarrel;
		[NonSerialized] public int damageFromTree;

		[NonSerialized] public bool isChapterMode;
		
		public int baseZombBucksFromZombie = 1;
		/// <summary>
		/// Percent cut per adrenaline upgrade level, applied by GetAdrenalineRate.
		/// </summary>
		public float adrenalineRateIncreasePercents = 2f;
		
		/// <summary>
		/// Distance mark for the next money multiplier step. InitMoneyMultiplier sets it and
		/// SetMoneyMultiplierIncreaseDistanceByPercents moves it forward.
		/// </summary>
		[NonSerialized] public float moneyMultiplierIncreaseDistanceCounter;
		public int moneyMultiplierIncreaseCoef = 1;
		/// <summary>
		/// Base gap between multiplier steps. It is also the first mark that InitMoneyMultiplier
		/// sets.
		/// </summary>
		public float moneyMultiplierIncreaseDistance = 100;
		
		/// <summary>
		/// Extra gap added per step, equal to moneyMultiplierIncreaseDistanceGrowByPercents percent
		/// of the base gap.
		/// </summary>
		[NonSerialized] public float moneyMultiplierIncreaseDistanceCounterBase;
		/// <summary>
		/// Step count that multiplies the extra gap. InitMoneyMultiplier restarts it at 1.
		/// </summary>
		[NonSerialized] public float moneyMultiplierIncreaseDistanceCounterBaseCounter = 1;
		public float moneyMultiplierIncreaseDistanceGrowByPercents = 10;
		
		public int streetEdgeDamage = 25;
		public int tireWearDistance = 10;
		public int engineWearDistance = 10;
		[NonSerialized] public bool inGarage;
		[NonSerialized] public int oldMoneyCountText;
		
		/// <summary>
		/// Keeps a single persistent instance and seeds every progress field with new-player
		/// defaults. LoadGame in Start then replaces those defaults when a save file exists.
		/// </summary>
		private void Awake()
		{
			if (instance == null)
			{
				// Keeps the first instance alive across scene loads, so the state held in its
				// fields outlives the scene that created it.
				DontDestroyOnLoad(gameObject);
				//if not, set instance to this
				instance = this;
			}
			//If instance already exists and it's not this:
			else if (instance != this)
			{
				//Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a GameController.
				Destroy(gameObject);    
			}


			// These values are set here in code; the fields are NonSerialized, so the inspector
			// cannot supply them.
			playerStartPosition = -39;
			playerInitialHealth = 100;
			moneyForZombieKill = 1;
			damageFromRock = -8;
			damageFromBarrel = -10;
			damageFromTree = -5;
			
			// The rest of Awake still runs on a duplicate that is being destroyed, because Destroy
			// takes effect later in the frame. The values written then land on the duplicate, not
			// on instance.
			dailyRewardReceived = false;
			playerMetadata = string.Empty;
			lastPlayDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			lastRewardReceived = 0;
			lastRewardReceivedDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			giftTimeMultiplier = 1;
			// Sets the first gift time five minutes after launch. A loaded save replaces it.
			nextGiftReceiveDate = DateTime.Now.AddMinutes(5).ToString("yyyy-MM-dd HH:mm:ss");
			engineUpgradeLevel = 1;
			tireUpgradeLevel = 1;
			adrenalineTimeUpgradeLevel = 1;
			shieldUpgradeLevel = 1;
			fuelTankUpgradeLevel = 1;
			zombBucks = 0;
			totalDistanceDriven = 0;
			zombiesHit = 0;
			chaptersUnlocked = String.Empty;
			achievements = String.Empty;
			collectedAchievements = String.Empty;
			carsUnlocked = String.Empty;
			giftsReceived = 0;
			musicOn = true;
			sfxOn = true;
			vibrationsOn = true;
			notificationsOn = true;
			firstTimePlay = true;
			firstTimeChapterPlay = true;
			adrenalineTutorialShown = false;
			carsSliderSelectedPosition = 0;
			menuSliderSelectedPosition = 0;
			shownUpgradeTips = String.Empty;
			fbFullName = String.Empty;
			playerName = String.Empty;
			doubleZombBucksOn = false;
			
			// Nine fixed tips; GetRandomTipsText draws one of them.
			tipsTexts.Add("Collect gifts to get free money");
			tipsTexts.Add("Use earn double button to progress faster");
			tipsTexts.Add("Upgrade engine to avoid engine failures");
			tipsTexts.Add("Upgrade tires to avoid tire blow up's");
			tipsTexts.Add("Upgrade adrenaline mode to use it longer");
			tipsTexts.Add("Upgrade armor to stay alive longer");
			tipsTexts.Add("Upgrade petrol tank to drive greater distance");
			tipsTexts.Add("When you're not connected to the internet we can't send you the gifts");
			tipsTexts.Add("On the bottom you can see your current money multiplier. The further you drive, the higher it gets and it means more money for you from each zombie");
	  

		}

		/// <summary>
		/// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
		/// Count-1 with equal chance. An empty list would make the indexer throw.
		/// </summary>
		public string GetRandomTipsText()
		{
			return tipsTexts[UnityEngine.Random.Range(0, tipsTexts.Count)];
		}
		
		/// <summary>
		/// Replaces the upgradePrices table of every stat of car1 to car5 with a fixed table keyed
		/// 1 to 15, where level 1 costs 0. It runs after Start fills carStats, so these tables take
		/// the place of any prices that came from carStatsSettings. Each of the five ids must exist
		/// in carStats, or the first access throws KeyNotFoundException. The price getters rely on
		/// keys running 1..Count with no gap, and the HasMax checks treat Count, here 15, as the
		/// top level.
		/// </summary>
		void InitializeUpgradePrices()
		{
			// car1's engine, tire, shield and fuel tables differ from the other cars at several
			// levels. Its adrenaline table matches theirs.
			carStats["car1"].engineStats.upgradePrices = new Dictionary<int, int>();
			carStats["car1"].engineStats.upgradePrices[1] = 0;
			carStats["car1"].engineStats.upgradePrices[2] = 90;
			carStats["car1"].engineStats.upgradePrices[3] = 350;
			carStats["car1"].engineStats.upgradePrices[4] = 1600;
			carStats["car1"].engineStats.upgradePrices[5] = 4800;
			carStats["car1"].engineStats.upgradePrices[6] = 12000;
			carStats["car1"].engineStats.upgradePrices[7] = 30000;
			carStats["car1"].engineStats.upgradePrices[8] = 50000;
			carStats["car1"].engineStats.upgradePrices[9] = 75000;
			carStats["car1"].engineStats.upgradePrices[10] = 100000;
			carStats["car1"].engineStats.upgradePrices[11] = 150000;
			carStats["car1"].engineStats.upgradePrices[12] = 200000;
			carStats["car1"].engineStats.upgradePrices[13] = 240000;
			carStats["car1"].engineStats.upgradePrices[14] = 250000;
			carStats["car1"].engineStats.upgradePrices[15] = 290000;

			carStats["car1"].tireStats.upgradePrices = new Dictionary<int, int>();
			carStats["car1"].tireStats.upgradePrices[1] = 0;
			carStats["car1"].tireStats.upgradePrices[2] = 80;
			carStats["car1"].tireStats.upgradePrices[3] = 320;
			carStats["car1"].tireStats.upgradePrices[4] = 900;
			carStats["car1"].tireStats.upgradePrices[5] = 3500;
			carStats["car1"].tireStats.upgradePrices[6] = 7000;
			carStats["car1"].tireStats.upgradePrices[7] = 15000;
			carStats["car1"].tireStats.upgradePrices[8] = 25000;
			carStats["car1"].tireStats.upgradePrices[9] = 50000;
			carStats["car1"].tireStats.upgradePrices[10] = 75000;
			carStats["car1"].tireStats.upgradePrices[11] = 110000;
			carStats["car1"].tireStats.upgradePrices[12] = 150000;
			carStats["car1"].tireStats.upgradePrices[13] = 200000;
			carStats["car1"].tireStats.upgradePrices[14] = 250000;
			carStats["car1"].tireStats.upgradePrices[15] = 290000;
			
			carStats["car1"].adrenalineStats.upgradePrices = new Dictionary<int, int>();
			carStats["car1"].adrenalineStats.upgradePrices[1] = 0;
			carStats["car1"].adrenalineStats.upgradePrices[2] = 60;
			carStats["car1"].adrenalineStats.upgradePrices[3] = 260;
			carStats["car1"].adrenalineStats.upgradePrices[4] = 1600;
			carStats["car1"].adrenalineStats.upgradePrices[5] = 6200;
			carStats["car1"].adrenalineStats.upgradePrices[6] = 17000;
			carStats["car1"].adrenalineStats.upgradePrices[7] = 30000;
			carStats["car1"].adrenalineStats.upgradePrices[8] = 46000;
			carStats["car1"].adrenalineStats.upgradePrices[9] = 66000;
			carStats["car1"].adrenalineStats.upgradePrices[10] = 90000;
			carStats["car1"].adrenalineStats.upgradePrices[11] = 115000;
			carStats["car1"].adrenalineStats.upgradePrices[12] = 150000;
			carStats["car1"].adrenalineStats.upgradePrices[13] = 180000;
			carStats["car1"].adrenalineStats.upgradePrices[14] = 220000;
			carStats["car1"].adrenalineStats.upgradePrices[15] = 260000;

			carStats["car1"].shieldStats.upgradePrices = new Dictionary<int, int>();
			carStats["car1"].shieldStats.upgradePrices[1] = 0;
			carStats["car1"].shieldStats.upgradePrices[2] = 50;
			carStats["car1"].shieldStats.upgradePrices[3] = 90;
			carStats["car1"].shieldStats.upgradePrices[4] = 190;
			carStats["car1"].shieldStats.upgradePrices[5] = 1200;
			carStats["car1"].shieldStats.upgradePrices[6] = 3600;
			carStats["car1"].shieldStats.upgradePrices[7] = 7000;
			carStats["car1"].shieldStats.upgradePrices[8] = 14000;
			carStats["car1"].shieldStats.upgradePrices[9] = 21000;
			carStats["car1"].shieldStats.upgradePrices[10] = 42000;
			carStats["car1"].shieldStats.upgradePrices[11] = 70000;
			carStats["car1"].shieldStats.upgradePrices[12] = 100000;
			carStats["car1"].shieldStats.upgradePrices[13] = 130000;
			carStats["car1"].shieldStats.upgradePrices[14] = 160000;
			carStats["car1"].shieldStats.upgradePrices[15] = 190000;

			carStats["car1"].fuelStats.upgradePrices = new Dictionary<int, int>();
			carStats["car1"].fuelStats.upgradePrices[1] = 0;
			carStats["car1"].fuelStats.upgradePrices[2] = 20;
			carStats["car1"].fuelStats.upgradePrices[3] = 90;
			carStats["car1"].fuelStats.upgradePrices[4] = 380;
			carStats["car1"].fuelStats.upgradePrices[5] = 960;
			carStats["car1"].fuelStats.upgradePrices[6] = 4600;
			carStats["car1"].fuelStats.upgradePrices[7] = 9200;
			carStats["car1"].fuelStats.upgradePrices[8] = 20000;
			carStats["car1"].fuelStats.upgradePrices[9] = 40000;
			carStats["car1"].fuelStats.upgradePrices[10] = 90000;
			carStats["car1"].fuelStats.upgradePrices[11] = 120000;
			carStats["car1"].fuelStats.upgradePrices[12] = 150000;
			carStats["car1"].fuelStats.upgradePrices[13] = 180000;
			carStats["car1"].fuelStats.upgradePrices[14] = 210000;
			carStats["car1"].fuelStats.upgradePrices[15] = 240000;


			// Cars 2 to 5 use identical tables for every stat.
			carStats["car2"].engineStats.upgradePrices = new Dictionary<int, int>();
			carStats["car2"].engineStats.upgradePrices[1] = 0;
			carStats["car2"].engineStats.upgradePrices[2] = 90;
			carStats["car2"].engineStats.upgradePrices[3] = 350;
			carStats["car2"].engineStats.upgradePrices[4] = 2200;
			carStats["car2"].engineStats.upgradePrices[5] = 8500;
			carStats["car2"].engineStats.upgradePrices[6] = 23000;
			carStats["car2"].engineStats.upgradePrices[7] = 41000;
			carStats["car2"].engineStats.upgradePrices[8] = 63000;
			carStats["car2"].engineStats.upgradePrices[9] = 90000;
			carStats["car2"].engineStats.upgradePrices[10] = 120000;
			carStats["car2"].engineStats.upgradePrices[11] = 150000;
			carStats["car2"].engineStats.upgradePrices[12] = 200000;
			carStats["car2"].engineStats.upgradePrices[13] = 240000;
			carStats["car2"].engineStats.upgradePrices[14] = 250000;
			carStats["car2"].engineStats.upgradePrices[15] = 290000;

			carStats["car2"].tireStats.upgradePrices = new Dictionary<int, int>();
			carStats["car2"].tireStats.upgradePrices[1] = 0;
			carStats["car2"].tireStats.upgradePrices[2] = 80;
			carStats["car2"].tireStats.upgradePrices[3] = 320;
			carStats["car2"].tireStats.upgradePrices[4] = 2000;
			carStats["car2"].tireStats.upgradePrices[5] = 7600;
			carStats["car2"].tireStats.upgradePrices[6] = 20000;
			carStats["car2"].tireStats.upgradePrices[7] = 37000;
			carStats["car2"].tireStats.upgradePrices[8] = 57000;
			carStats["car2"].tireStats.upgradePrices[9] = 82000;
			carStats["car2"].tireStats.upgradePrices[10] = 111000;
			carStats["car2"].tireStats.upgradePrices[11] = 145000;
			carStats["car2"].tireStats.upgradePrices[12] = 182000;
			carStats["car2"].tireStats.upgradePrices[13] = 225000;
			carStats["car2"].tireStats.upgradePrices[14] = 270000;
			carStats["car2"].tireStats.upgradePrices[15] = 325000;
			
			carStats["car2"].adrenalineStats.upgradePrices = new Dictionary<int, int>();
			carStats["car2"].adrenalineStats.upgradePrices[1] = 0;
			carStats["car2"].adrenalineStats.upgradePrices[2] = 60;
			carStats["car2"].adrenalineStats.upgradePrices[3] = 260;
			carStats["car2"].adrenalineStats.upgradePrices[4] = 1600;
			carStats["car2"].adrenalineStats.upgradePrices[5] = 6200;
			carStats["car2"].adrenalineStats.upgradePrices[6] = 17000;
			carStats["car2"].adrenalineStats.upgradePrices[7] = 30000;
			carStats["car2"].adrenalineStats.upgradePrices[8] = 46000;
			carStats["car2"].adrenalineStats.upgradePrices[9] = 66000;
			carStats["car2"].adrenalineStats.upgradePrices[10] = 90000;
			carStats["car2"].adrenalineStats.upgradePrices[11] = 115000;
			carStats["car2"].adrenalineStats.upgradePrices[12] = 150000;
			carStats["car2"].adrenalineStats.upgradePrices[13] = 180000;
			carStats["car2"].adrenalineStats.upgradePrices[14] = 220000;
			carStats["car2"].adrenalineStats.upgradePrices[15] = 260000;

			carStats["car2"].shieldStats.upgradePrices = new Dictionary<int, int>();
			carStats["car2"].shieldStats.upgradePrices[1] = 0;
			carStats["car2"].shieldStats.upgradePrices[2] = 50;
			carStats["car2"].shieldStats.upgradePrices[3] = 190;
			carStats["car2"].shieldStats.upgradePrices[4] = 1200;
			carStats["car2"].shieldStats.upgradePrices[5] = 4500;
			carStats["car2"].shieldStats.upgradePrices[6] = 12000;
			carStats["car2"].shieldStats.upgradePrices[7] = 21000;
			carStats["car2"].shieldStats.upgradePrices[8] = 34000;
			carStats["car2"].shieldStats.upgradePrices[9] = 48000;
			carStats["car2"].shieldStats.upgradePrices[10] = 66000;
			carStats["car2"].shieldStats.upgradePrices[11] = 85000;
			carStats["car2"].shieldStats.upgradePrices[12] = 100000;
			carStats["car2"].shieldStats.upgradePrices[13] = 130000;
			carStats["car2"].shieldStats.upgradePrices[14] = 160000;
			carStats["car2"].shieldStats.upgradePrices[15] = 190000;

			carStats["car2"].fuelStats.upgradePrices = new Dictionary<int, int>();
			carStats["car2"].fuelStats.upgradePrices[1] = 0;
			carStats["car2"].fuelStats.upgradePrices[2] = 90;
			carStats["car2"].fuelStats.upgradePrices[3] = 400;
			carStats["car2"].fuelStats.upgradePrices[4] = 2000;
			carStats["car2"].fuelStats.upgradePrices[5] = 8500;
			carStats["car2"].fuelStats.upgradePrices[6] = 23000;
			carStats["car2"].fuelStats.upgradePrices[7] = 41000;
			carStats["car2"].fuelStats.upgradePrices[8] = 63000;
			carStats["car2"].fuelStats.upgradePrices[9] = 90000;
			carStats["car2"].fuelStats.upgradePrices[10] = 120000;
			carStats["car2"].fuelStats.upgradePrices[11] = 160000;
			carStats["car2"].fuelStats.upgradePrices[12] = 200000;
			carStats["car2"].fuelStats.upgradePrices[13] = 250000;
			carStats["car2"].fuelStats.upgradePrices[14] = 300000;
			carStats["car2"].fuelStats.upgradePrices[15] = 360000;
			
			
			carStats["car3"].engineStats.upgradePrices = new Dictionary<int, int>();
			carStats["car3"].engineStats.upgradePrices[1] = 0;
			carStats["car3"].engineStats.upgradePrices[2] = 90;
			carStats["car3"].engineStats.upgradePrices[3] = 350;
			carStats["car3"].engineStats.upgradePrices[4] = 2200;
			carStats["car3"].engineStats.upgradePrices[5] = 8500;
			carStats["car3"].engineStats.upgradePrices[6] = 23000;
			carStats["car3"].engineStats.upgradePrices[7] = 41000;
			carStats["car3"].engineStats.upgradePrices[8] = 63000;
			carStats["car3"].engineStats.upgradePrices[9] = 90000;
			carStats["car3"].engineStats.upgradePrices[10] = 120000;
			carStats["car3"].engineStats.upgradePrices[11] = 150000;
			carStats["car3"].engineStats.upgradePrices[12] = 200000;
			carStats["car3"].engineStats.upgradePrices[13] = 240000;
			carStats["car3"].engineStats.upgradePrices[14] = 250000;
			carStats["car3"].engineStats.upgradePrices[15] = 290000;

			carStats["car3"].tireStats.upgradePrices = new Dictionary<int, int>();
			carStats["car3"].tireStats.upgradePrices[1] = 0;
			carStats["car3"].tireStats.upgradePrices[2] = 80;
			carStats["car3"].tireStats.upgradePrices[3] = 320;
			carStats["car3"].tireStats.upgradePrices[4] = 2000;
			carStats["car3"].tireStats.upgradePrices[5] = 7600;
			carStats["car3"].tireStats.upgradePrices[6] = 20000;
			carStats["car3"].tireStats.upgradePrices[7] = 37000;
			carStats["car3"].tireStats.upgradePrices[8] = 57000;
			carStats["car3"].tireStats.upgradePrices[9] = 82000;
			carStats["car3"].tireStats.upgradePrices[10] = 111000;
			carStats["car3"].tireStats.upgradePrices[11] = 145000;
			carStats["car3"].tireStats.upgradePrices[12] = 182000;
			carStats["car3"].tireStats.upgradePrices[13] = 225000;
			carStats["car3"].tireStats.upgradePrices[14] = 270000;
			carStats["car3"].tireStats.upgradePrices[15] = 325000;
			
			carStats["car3"].adrenalineStats.upgradePrices = new Dictionary<int, int>();
			carStats["car3"].adrenalineStats.upgradePrices[1] = 0;
			carStats["car3"].adrenalineStats.upgradePrices[2] = 60;
			carStats["car3"].adrenalineStats.upgradePrices[3] = 260;
			carStats["car3"].adrenalineStats.upgradePrices[4] = 1600;
			carStats["car3"].adrenalineStats.upgradePrices[5] = 6200;
			carStats["car3"].adrenalineStats.upgradePrices[6] = 17000;
			carStats["car3"].adrenalineStats.upgradePrices[7] = 30000;
			carStats["car3"].adrenalineStats.upgradePrices[8] = 46000;
			carStats["car3"].adrenalineStats.upgradePrices[9] = 66000;
			carStats["car3"].adrenalineStats.upgradePrices[10] = 90000;
			carStats["car3"].adrenalineStats.upgradePrices[11] = 115000;
			carStats["car3"].adrenalineStats.upgradePrices[12] = 150000;
			carStats["car3"].adrenalineStats.upgradePrices[13] = 180000;
			carStats["car3"].adrenalineStats.upgradePrices[14] = 220000;
			carStats["car3"].adrenalineStats.upgradePrices[15] = 260000;

			carStats["car3"].shieldStats.upgradePrices = new Dictionary<int, int>();
			carStats["car3"].shieldStats.upgradePrices[1] = 0;
			carStats["car3"].shieldStats.upgradePrices[2] = 50;
			carStats["car3"].shieldStats.upgradePrices[3] = 190;
			carStats["car3"].shieldStats.upgradePrices[4] = 1200;
			carStats["car3"].shieldStats.upgradePrices[5] = 4500;
			carStats["car3"].shieldStats.upgradePrices[6] = 12000;
			carStats["car3"].shieldStats.upgradePrices[7] = 21000;
			carStats["car3"].shieldStats.upgradePrices[8] = 34000;
			carStats["car3"].shieldStats.upgradePrices[9] = 48000;
			carStats["car3"].shieldStats.upgradePrices[10] = 66000;
			carStats["car3"].shieldStats.upgradePrices[11] = 85000;
			carStats["car3"].shieldStats.upgradePrices[12] = 100000;
			carStats["car3"].shieldStats.upgradePrices[13] = 130000;
			carStats["car3"].shieldStats.upgradePrices[14] = 160000;
			carStats["car3"].shieldStats.upgradePrices[15] = 190000;

			carStats["car3"].fuelStats.upgradePrices = new Dictionary<int, int>();
			carStats["car3"].fuelStats.upgradePrices[1] = 0;
			carStats["car3"].fuelStats.upgradePrices[2] = 90;
			carStats["car3"].fuelStats.upgradePrices[3] = 400;
			carStats["car3"].fuelStats.upgradePrices[4] = 2000;
			carStats["car3"].fuelStats.upgradePrices[5] = 8500;
			carStats["car3"].fuelStats.upgradePrices[6] = 23000;
			carStats["car3"].fuelStats.upgradePrices[7] = 41000;
			carStats["car3"].fuelStats.upgradePrices[8] = 63000;
			carStats["car3"].fuelStats.upgradePrices[9] = 90000;
			carStats["car3"].fuelStats.upgradePrices[10] = 120000;
			carStats["car3"].fuelStats.upgradePrices[11] = 160000;
			carStats["car3"].fuelStats.upgradePrices[12] = 200000;
			carStats["car3"].fuelStats.upgradePrices[13] = 250000;
			carStats["car3"].fuelStats.upgradePrices[14] = 300000;
			carStats["car3"].fuelStats.upgradePrices[15] = 360000;
			
			
			carStats["car4"].engineStats.upgradePrices = new Dictionary<int, int>();
			carStats["car4"].engineStats.upgradePrices[1] = 0;
			carStats["car4"].engineStats.upgradePrices[2] = 90;
			carStats["car4"].engineStats.upgradePrices[3] = 350;
			carStats["car4"].engineStats.upgradePrices[4] = 2200;
			carStats["car4"].engineStats.upgradePrices[5] = 8500;
			carStats["car4"].engineStats.upgradePrices[6] = 23000;
			carStats["car4"].engineStats.upgradePrices[7] = 41000;
			carStats["car4"].engineStats.upgradePrices[8] = 63000;
			carStats["car4"].engineStats.upgradePrices[9] = 90000;
			carStats["car4"].engineStats.upgradePrices[10] = 120000;
			carStats["car4"].engineStats.upgradePrices[11] = 150000;
			carStats["car4"].engineStats.upgradePrices[12] = 200000;
			carStats["car4"].engineStats.upgradePrices[13] = 240000;
			carStats["car4"].engineStats.upgradePrices[14] = 250000;
			carStats["car4"].engineStats.upgradePrices[15] = 290000;

			carStats["car4"].tireStats.upgradePrices = new Dictionary<int, int>();
			carStats["car4"].tireStats.upgradePrices[1] = 0;
			carStats["car4"].tireStats.upgradePrices[2] = 80;
			carStats["car4"].tireStats.upgradePrices[3] = 320;
			carStats["car4"].tireStats.upgradePrices[4] = 2000;
			carStats["car4"].tireStats.upgradePrices[5] = 7600;
			carStats["car4"].tireStats.upgradePrices[6] = 20000;
			carStats["car4"].tireStats.upgradePrices[7] = 37000;
			carStats["car4"].tireStats.upgradePrices[8] = 57000;
			carStats["car4"].tireStats.upgradePrices[9] = 82000;
			carStats["car4"].tireStats.upgradePrices[10] = 111000;
			carStats["car4"].tireStats.upgradePrices[11] = 145000;
			carStats["car4"].tireStats.upgradePrices[12] = 182000;
			carStats["car4"].tireStats.upgradePrices[13] = 225000;
			carStats["car4"].tireStats.upgradePrices[14] = 270000;
			carStats["car4"].tireStats.upgradePrices[15] = 325000;
			
			carStats["car4"].adrenalineStats.upgradePrices = new Dictionary<int, int>();
			carStats["car4"].adrenalineStats.upgradePrices[1] = 0;
			carStats["car4"].adrenalineStats.upgradePrices[2] = 60;
			carStats["car4"].adrenalineStats.upgradePrices[3] = 260;
			carStats["car4"].adrenalineStats.upgradePrices[4] = 1600;
			carStats["car4"].adrenalineStats.upgradePrices[5] = 6200;
			carStats["car4"].adrenalineStats.upgradePrices[6] = 17000;
			carStats["car4"].adrenalineStats.upgradePrices[7] = 30000;
			carStats["car4"].adrenalineStats.upgradePrices[8] = 46000;
			carStats["car4"].adrenalineStats.upgradePrices[9] = 66000;
			carStats["car4"].adrenalineStats.upgradePrices[10] = 90000;
			carStats["car4"].adrenalineStats.upgradePrices[11] = 115000;
			carStats["car4"].adrenalineStats.upgradePrices[12] = 150000;
			carStats["car4"].adrenalineStats.upgradePrices[13] = 180000;
			carStats["car4"].adrenalineStats.upgradePrices[14] = 220000;
			carStats["car4"].adrenalineStats.upgradePrices[15] = 260000;

			carStats["car4"].shieldStats.upgradePrices = new Dictionary<int, int>();
			carStats["car4"].shieldStats.upgradePrices[1] = 0;
			carStats["car4"].shieldStats.upgradePrices[2] = 50;
			carStats["car4"].shieldStats.upgradePrices[3] = 190;
			carStats["car4"].shieldStats.upgradePrices[4] = 1200;
			carStats["car4"].shieldStats.upgradePrices[5] = 4500;
			carStats["car4"].shieldStats.upgradePrices[6] = 12000;
			carStats["car4"].shieldStats.upgradePrices[7] = 21000;
			carStats["car4"].shieldStats.upgradePrices[8] = 34000;
			carStats["car4"].shieldStats.upgradePrices[9] = 48000;
			carStats["car4"].shieldStats.upgradePrices[10] = 66000;
			carStats["car4"].shieldStats.upgradePrices[11] = 85000;
			carStats["car4"].shieldStats.upgradePrices[12] = 100000;
			carStats["car4"].shieldStats.upgradePrices[13] = 130000;
			carStats["car4"].shieldStats.upgradePrices[14] = 160000;
			carStats["car4"].shieldStats.upgradePrices[15] = 190000;

			carStats["car4"].fuelStats.upgradePrices = new Dictionary<int, int>();
			carStats["car4"].fuelStats.upgradePrices[1] = 0;
			carStats["car4"].fuelStats.upgradePrices[2] = 90;
			carStats["car4"].fuelStats.upgradePrices[3] = 400;
			carStats["car4"].fuelStats.upgradePrices[4] = 2000;
			carStats["car4"].fuelStats.upgradePrices[5] = 8500;
			carStats["car4"].fuelStats.upgradePrices[6] = 23000;
			carStats["car4"].fuelStats.upgradePrices[7] = 41000;
			carStats["car4"].fuelStats.upgradePrices[8] = 63000;
			carStats["car4"].fuelStats.upgradePrices[9] = 90000;
			carStats["car4"].fuelStats.upgradePrices[10] = 120000;
			carStats["car4"].fuelStats.upgradePrices[11] = 160000;
			carStats["car4"].fuelStats.upgradePrices[12] = 200000;
			carStats["car4"].fuelStats.upgradePrices[13] = 250000;
			carStats["car4"].fuelStats.upgradePrices[14] = 300000;
			carStats["car4"].fuelStats.upgradePrices[15] = 360000;
			
			carStats["car5"].engineStats.upgradePrices = new Dictionary<int, int>();
			carStats["car5"].engineStats.upgradePrices[1] = 0;
			carStats["car5"].engineStats.upgradePrices[2] = 90;
			carStats["car5"].engineStats.upgradePrices[3] = 350;
			carStats["car5"].engineStats.upgradePrices[4] = 2200;
			carStats["car5"].engineStats.upgradePrices[5] = 8500;
			carStats["car5"].engineStats.upgradePrices[6] = 23000;
			carStats["car5"].engineStats.upgradePrices[7] = 41000;
			carStats["car5"].engineStats.upgradePrices[8] = 63000;
			carStats["car5"].engineStats.upgradePrices[9] = 90000;
			carStats["car5"].engineStats.upgradePrices[10] = 120000;
			carStats["car5"].engineStats.upgradePrices[11] = 150000;
			carStats["car5"].engineStats.upgradePrices[12] = 200000;
			carStats["car5"].engineStats.upgradePrices[13] = 240000;
			carStats["car5"].engineStats.upgradePrices[14] = 250000;
			carStats["car5"].engineStats.upgradePrices[15] = 290000;

			carStats["car5"].tireStats.upgradePrices = new Dictionary<int, int>();
			carStats["car5"].tireStats.upgradePrices[1] = 0;
			carStats["car5"].tireStats.upgradePrices[2] = 80;
			carStats["car5"].tireStats.upgradePrices[3] = 320;
			carStats["car5"].tireStats.upgradePrices[4] = 2000;
			carStats["car5"].tireStats.upgradePrices[5] = 7600;
			carStats["car5"].tireStats.upgradePrices[6] = 20000;
			carStats["car5"].tireStats.upgradePrices[7] = 37000;
			carStats["car5"].tireStats.upgradePrices[8] = 57000;
			carStats["car5"].tireStats.upgradePrices[9] = 82000;
			carStats["car5"].tireStats.upgradePrices[10] = 111000;
			carStats["car5"].tireStats.upgradePrices[11] = 145000;
			carStats["car5"].tireStats.upgradePrices[12] = 182000;
			carStats["car5"].tireStats.upgradePrices[13] = 225000;
			carStats["car5"].tireStats.upgradePrices[14] = 270000;
			carStats["car5"].tireStats.upgradePrices[15] = 325000;
			
			carStats["car5"].adrenalineStats.upgradePrices = new Dictionary<int, int>();
			carStats["car5"].adrenalineStats.upgradePrices[1] = 0;
			carStats["car5"].adrenalineStats.upgradePrices[2] = 60;
			carStats["car5"].adrenalineStats.upgradePrices[3] = 260;
			carStats["car5"].adrenalineStats.upgradePrices[4] = 1600;
			carStats["car5"].adrenalineStats.upgradePrices[5] = 6200;
			carStats["car5"].adrenalineStats.upgradePrices[6] = 17000;
			carStats["car5"].adrenalineStats.upgradePrices[7] = 30000;
			carStats["car5"].adrenalineStats.upgradePrices[8] = 46000;
			carStats["car5"].adrenalineStats.upgradePrices[9] = 66000;
			carStats["car5"].adrenalineStats.upgradePrices[10] = 90000;
			carStats["car5"].adrenalineStats.upgradePrices[11] = 115000;
			carStats["car5"].adrenalineStats.upgradePrices[12] = 150000;
			carStats["car5"].adrenalineStats.upgradePrices[13] = 180000;
			carStats["car5"].adrenalineStats.upgradePrices[14] = 220000;
			carStats["car5"].adrenalineStats.upgradePrices[15] = 260000;

			carStats["car5"].shieldStats.upgradePrices = new Dictionary<int, int>();
			carStats["car5"].shieldStats.upgradePrices[1] = 0;
			carStats["car5"].shieldStats.upgradePrices[2] = 50;
			carStats["car5"].shieldStats.upgradePrices[3] = 190;
			carStats["car5"].shieldStats.upgradePrices[4] = 1200;
			carStats["car5"].shieldStats.upgradePrices[5] = 4500;
			carStats["car5"].shieldStats.upgradePrices[6] = 12000;
			carStats["car5"].shieldStats.upgradePrices[7] = 21000;
			carStats["car5"].shieldStats.upgradePrices[8] = 34000;
			carStats["car5"].shieldStats.upgradePrices[9] = 48000;
			carStats["car5"].shieldStats.upgradePrices[10] = 66000;
			carStats["car5"].shieldStats.upgradePrices[11] = 85000;
			carStats["car5"].shieldStats.upgradePrices[12] = 100000;
			carStats["car5"].shieldStats.upgradePrices[13] = 130000;
			carStats["car5"].shieldStats.upgradePrices[14] = 160000;
			carStats["car5"].shieldStats.upgradePrices[15] = 190000;

			carStats["car5"].fuelStats.upgradePrices = new Dictionary<int, int>();
			carStats["car5"].fuelStats.upgradePrices[1] = 0;
			carStats["car5"].fuelStats.upgradePrices[2] = 90;
			carStats["car5"].fuelStats.upgradePrices[3] = 400;
			carStats["car5"].fuelStats.upgradePrices[4] = 2000;
			carStats["car5"].fuelStats.upgradePrices[5] = 8500;
			carStats["car5"].fuelStats.upgradePrices[6] = 23000;
			carStats["car5"].fuelStats.upgradePrices[7] = 41000;
			carStats["car5"].fuelStats.upgradePrices[8] = 63000;
			carStats["car5"].fuelStats.upgradePrices[9] = 90000;
			carStats["car5"].fuelStats.upgradePrices[10] = 120000;
			carStats["car5"].fuelStats.upgradePrices[11] = 160000;
			carStats["car5"].fuelStats.upgradePrices[12] = 200000;
			carStats["car5"].fuelStats.upgradePrices[13] = 250000;
			carStats["car5"].fuelStats.upgradePrices[14] = 300000;
			carStats["car5"].fuelStats.upgradePrices[15] = 360000;
		}
		
		/// <summary>
		/// Returns the price of a shield level for the selected car. A level present in the table
		/// returns its table value. Otherwise the method starts from the entry at key Count and
		/// multiplies by 1.5, rounding, once for each level beyond Count. With car1's table (Count
		/// 15, level 15 at 190000), level 16 costs 285000 and level 17 costs 427500. A level of 0
		/// or below is not a key and the loop does not run, so it returns the level 15 price.
		/// </summary>
		public int GetShieldUpgradePrice(int level)
		{
			int price = 0;
			if (carStats[selectedCarId].shieldStats.upgradePrices.ContainsKey(level))
			{
				price = carStats[selectedCarId].shieldStats.upgradePrices[level];
			}
			else
			{
				// Reads key Count as the last level, which holds only while the keys run 1..Count
				// without gaps.
				price = carStats[selectedCarId].shieldStats.upgradePrices[carStats[selectedCarId].shieldStats.upgradePrices.Count];
				
				for (int i = carStats[selectedCarId].shieldStats.upgradePrices.Count + 1; i <= level; i++)
				{
					// Rounding at every step keeps each intermediate price a whole number before
					// it is multiplied again.
					price = (int)Mathf.Round(price * 1.5f);
				}

			}
			return price;
		}

		/// <summary>
		/// Same lookup and 1.5x extrapolation as GetShieldUpgradePrice, over the tire table. For
		/// car2, level 16 costs 487500, from 325000 at level 15.
		/// </summary>
		public int GetTireUpgradePrice(int level)
		{
			int price = 0;
			if (carStats[selectedCarId].tireStats.upgradePrices.ContainsKey(level))
			{
				price = carStats[selectedCarId].tireStats.upgradePrices[level];
			}
			else
			{
				price = carStats[selectedCarId].tireStats.upgradePrices[carStats[selectedCarId].tireStats.upgradePrices.Count];
				
				for (int i = carStats[selectedCarId].tireStats.upgradePrices.Count + 1; i <= level; i++)
				{
					price = (int)Mathf.Round(price * 1.5f);
				}

			}
			return price;
		}
		
		/// <summary>
		/// Same scheme over the fuel table. For car3, level 16 costs 540000, from 360000 at level
		/// 15.
		/// </summary>
		public int GetFuelUpgradePrice(int level)
		{
			int price = 0;
			if (carStats[selectedCarId].fuelStats.upgradePrices.ContainsKey(level))
			{
				price = carStats[selectedCarId].fuelStats.upgradePrices[level];
			}
			else
			{
				price = carStats[selectedCarId].fuelStats.upgradePrices[carStats[selectedCarId].fuelStats.upgradePrices.Count];
				
				for (int i = carStats[selectedCarId].fuelStats.upgradePrices.Count + 1; i <= level; i++)
				{
					price = (int)Mathf.Round(price * 1.5f);
				}

			}
			return price;
		}

		/// <summary>
		/// Same scheme over the engine table. For any of the five cars, 290000 at level 15 becomes
		/// 435000 at level 16.
		/// </summary>
		public int GetEngineUpgradePrice(int level)
		{
			int price = 0;
			if (carStats[selectedCarId].engineStats.upgradePrices.ContainsKey(level))
			{
				price = carStats[selectedCarId].engineStats.upgradePrices[level];
			}
			else
			{
				price = carStats[selectedCarId].engineStats.upgradePrices[carStats[selectedCarId].engineStats.upgradePrices.Count];
				
				for (int i = carStats[selectedCarId].engineStats.upgradePrices.Count + 1; i <= level; i++)
				{
					price = (int)Mathf.Round(price * 1.5f);
				}

			}
			return price;
		}

		/// <summary>
		/// Same scheme over the adrenaline table: 260000 at level 15 gives 390000 at level 16.
		/// </summary>
		public int GetAdrenalineUpgradePrice(int level)
		{
			int price = 0;
			if (carStats[selectedCarId].adrenalineStats.upgradePrices.ContainsKey(level))
			{
				price = carStats[selectedCarId].adrenalineStats.upgradePrices[level];
			}
			else
			{
				price = carStats[selectedCarId].adrenalineStats.upgradePrices[carStats[selectedCarId].adrenalineStats.upgradePrices.Count];
				
				for (int i = carStats[selectedCarId].adrenalineStats.upgradePrices.Count + 1; i <= level; i++)
				{
					price = (int)Mathf.Round(price * 1.5f);
				}

			}
			return price;
		}

		/// <summary>
		/// Order matters here. LoadGame must run before the firstTimePlay check so that a saved
		/// false skips the new-player setup, and carStats must be filled before
		/// InitializeUpgradePrices indexes it. Any stat or price getter that another script calls
		/// before this Start completes finds carStats empty.
		/// </summary>
		void Start()
		{
			LoadGame();
			if (firstTimePlay)
			{
				// New players get chapter 1's entry, created with its defaults and completed set
				// to false, and get car1. AddCarToPlayer then calls SaveGame, and any file that
				// writes stores firstTimePlay as false.
				ChangeChaptersUnlockedFields("ZombRunChapter1", "completed", false);
				AddCarToPlayer("car1");
				
			}
			// Repeats SaveGame through PeriodicSaveGame. The method name is passed as a string, so
			// renaming PeriodicSaveGame stops the periodic saves.
			InvokeRepeating("PeriodicSaveGame", periodicSaveGameIntervalSeconds, periodicSaveGameIntervalSeconds);
			
			// Builds fresh stat objects from each settings entry. Replacing a field on a carStats
			// entry later, as InitializeUpgradePrices does, therefore leaves the inspector's stat
			// objects as they were.
			foreach (var carStatsSettingsValue in carStatsSettings)
			{
				CarStats newcarStats = new CarStats();
				newcarStats.fuelStats = new FuelStats(
					carStatsSettingsValue.fuelStats.startQty,
					carStatsSettingsValue.fuelStats.consumption,
					carStatsSettingsValue.fuelStats.additionalPerLevel,
					carStatsSettingsValue.fuelStats.upgradePrices);
				
				newcarStats.shieldStats = new ShieldStats(
					carStatsSettingsValue.shieldStats.startQty,
					carStatsSettingsValue.shieldStats.additionalPerLevel,
					carStatsSettingsValue.shieldStats.upgradePrices);

				newcarStats.tireStats = new TireStats(
					carStatsSettingsValue.tireStats.startQty,
					carStatsSettingsValue.tireStats.consumption,
					carStatsSettingsValue.tireStats.additionalPerLevel,
					carStatsSettingsValue.tireStats.upgradePrices);
				
				newcarStats.engineStats = new EngineStats(
					carStatsSettingsValue.engineStats.startQty,
					carStatsSettingsValue.engineStats.consumption,
					carStatsSettingsValue.engineStats.additionalPerLevel,
					carStatsSettingsValue.engineStats.multiplierReductionPercents,
					carStatsSettingsValue.engineStats.fuelReductionPercents,
					carStatsSettingsValue.engineStats.upgradePrices);
				
				newcarStats.adrenalineStats = new AdrenalineStats(
					carStatsSettingsValue.adrenalineStats.startTime,
					carStatsSettingsValue.adrenalineStats.timeIncreasePerLevel,
					carStatsSettingsValue.adrenalineStats.upgradePrices);
				
				// Dictionary.Add throws ArgumentException on a repeated carId, which would stop
				// Start before the price tables are set.
				carStats.Add(carStatsSettingsValue.carId, newcarStats);
			}
			
			// Must come after the loop, since it indexes car1 to car5 in carStats.
			InitializeUpgradePrices();
		}

		/// <summary>
		/// Resets the multiplier distance schedule for a run. With the defaults, the first mark is
		/// at 100 and each later gap grows by 10, which is 10 percent of 100.
		/// </summary>
		public void InitMoneyMultiplier()
		{
			moneyMultiplierIncreaseDistanceCounter = moneyMultiplierIncreaseDistance;
			moneyMultiplierIncreaseDistanceCounterBase = moneyMultiplierIncreaseDistance * (moneyMultiplierIncreaseDistanceGrowByPercents / 100);
			moneyMultiplierIncreaseDistanceCounterBaseCounter = 1;
		}

		/// <summary>
		/// Shield health is startQty plus one additionalPerLevel for each level above 1, i.e.
		/// startQty + (level - 1) * additionalPerLevel. Level 1 gives startQty; with startQty 100,
		/// a step of 20 and level 3 it gives 140.
		/// </summary>
		public int GetShieldHealth()
		{
			int shieldHealth = carStats[selectedCarId].shieldStats.startQty + ((shieldUpgradeLevel * carStats[selectedCarId].shieldStats.additionalPerLevel) - carStats[selectedCarId].shieldStats.additionalPerLevel);
			return shieldHealth;
		}
		
		/// <summary>
		/// Same formula for the tank: startQty plus one additionalPerLevel for each fuel tank level
		/// above 1.
		/// </summary>
		public int GetFuel()
		{
			int fuelAmount = carStats[selectedCarId].fuelStats.startQty + ((fuelTankUpgradeLevel * carStats[selectedCarId].fuelStats.additionalPerLevel) - carStats[selectedCarId].fuelStats.additionalPerLevel);
			return fuelAmount;
		}

		/// <summary>
		/// Same formula with the tire stats and tireUpgradeLevel.
		/// </summary>
		public int GetTireHealth()
		{
			int tireHealth = carStats[selectedCarId].tireStats.startQty + ((tireUpgradeLevel * carStats[selectedCarId].tireStats.additionalPerLevel) - carStats[selectedCarId].tireStats.additionalPerLevel);
			
			return tireHealth;
		}
		
		/// <summary>
		/// Same formula with the engine stats and engineUpgradeLevel.
		/// </summary>
		public int GetEngineHeatlh()
		{
			int engineHealth = carStats[selectedCarId].engineStats.startQty + ((engineUpgradeLevel * carStats[selectedCarId].engineStats.additionalPerLevel) - carStats[selectedCarId].engineStats.additionalPerLevel);
			
			return engineHealth;
		}

		/// <summary>
		/// Raw tire wear rate of the selected car; no upgrade reduces it here.
		/// </summary>
		public int GetTireConsumption()
		{
			return carStats[selectedCarId].tireStats.consumption;
		}
		
		/// <summary>
		/// Starts from the car's base fuel consumption and shrinks it by fuelReductionPercents
		/// percent once per engine level, compounding each time. Level 1 already applies one cut
		/// and level n applies n cuts, giving base * (1 - p/100)^n.
		/// </summary>
		public float GetFuelConsumption()
		{
			float fuelConsumption = carStats[selectedCarId].fuelStats.consumption;
			
			for (int i=1; i <= engineUpgradeLevel; i++)
			{
				fuelConsumption = fuelConsumption - (fuelConsumption * (carStats[selectedCarId].engineStats.fuelReductionPercents / 100));
			}
			
			return fuelConsumption;
		}
		
		/// <summary>
		/// Raw engine wear rate of the selected car; no upgrade reduces it here.
		/// </summary>
		public float GetEngineConsumption()
		{
			return carStats[selectedCarId].engineStats.consumption;
		}

		/// <summary>
		/// Moves the next multiplier mark forward by the base gap plus the growing extra gap. With
		/// the defaults, the marks go 100, 210, 330, 460 while the step counter goes 1, 2, 3.
		/// </summary>
		public void SetMoneyMultiplierIncreaseDistanceByPercents()
		{
			moneyMultiplierIncreaseDistanceCounter = moneyMultiplierIncreaseDistanceCounter + (moneyMultiplierIncreaseDistance + (moneyMultiplierIncreaseDistanceCounterBase * moneyMultiplierIncreaseDistanceCounterBaseCounter));
			moneyMultiplierIncreaseDistanceCounterBaseCounter++;
		}

		/// <summary>
		/// Pulls the current mark closer by half a percent per engine level, taken from the mark
		/// itself. Engine level 4 takes 2 percent, so a mark at 210 becomes about 205.8. Each call
		/// compounds on the previous result.
		/// </summary>
		public void SetMoneyMultiplierIncreaseDistanceReductionFromEngineLevel()
		{
			float engineUpgradeMoneyMultiplierBonus = engineUpgradeLevel * 0.5f;
			moneyMultiplierIncreaseDistanceCounter = moneyMultiplierIncreaseDistanceCounter - (moneyMultiplierIncreaseDistanceCounter * (engineUpgradeMoneyMultiplierBonus / 100));
		}
		
		/// <summary>
		/// Adrenaline time is startTime plus one timeIncreasePerLevel for each level above 1; level
		/// 1 gives startTime.
		/// </summary>
		public int GetAndrenalineTime()
		{
			int adrenalineTime = carStats[selectedCarId].adrenalineStats.startTime + ((adrenalineTimeUpgradeLevel * carStats[selectedCarId].adrenalineStats.timeIncreasePerLevel) - carStats[selectedCarId].adrenalineStats.timeIncreasePerLevel);
			
			return adrenalineTime;
		}

		/// <summary>
		/// Cuts rate by adrenalineRateIncreasePercents percent per adrenaline level and truncates
		/// the cut to an int, so small rates can lose nothing. With the default 2 percent, level 50
		/// removes the whole rate and higher levels make the result negative.
		/// </summary>
		public int GetAdrenalineRate(int rate)
		{
			return rate - (int)((adrenalineRateIncreasePercents / 100) * rate * adrenalineTimeUpgradeLevel);
		}
		
		/// <summary>
		/// Registers a tip with the value false, meaning not yet shown. The change stays in memory
		/// until the next SaveGame.
		/// </summary>
		public void AddShownUpgradeTip(string tipId)
		{
			
			JSONObject jsonObj = new JSONObject(shownUpgradeTips);

            jsonObj.AddField(tipId, false);

            shownUpgradeTips = jsonObj.ToString();
		}
		
		/// <summary>
		/// True whenever the tip id has been registered, whatever its shown flag says; it does not
		/// test for true.
		/// </summary>
		public bool HasToShowUpgradeTip(string tipId)
		{
			JSONObject jsonObj = new JSONObject(shownUpgradeTips);
			return jsonObj.HasField(tipId);
		}

		/// <summary>
		/// True only when the tip is registered and its stored value reads true.
		/// </summary>
		public bool UpgradeTipShown(string tipId)
		{
			JSONObject jsonObj = new JSONObject(shownUpgradeTips);
			// The JSON text of the value goes to Convert.ToBoolean, which accepts "true" or
			// "false" in any case; any other text throws FormatException.
			return jsonObj.HasField(tipId) && Convert.ToBoolean(jsonObj.GetField(tipId).ToString());
		}
		
		/// <summary>
		/// SetField writes true, adding the tip if it was never registered, and then the whole
		/// object is serialized again.
		/// </summary>
		public void SetUpgradeTipShown(string tipId)
		{
			JSONObject jsonObj = new JSONObject(shownUpgradeTips);

			jsonObj.SetField(tipId, true);

			shownUpgradeTips = jsonObj.ToString();
		}
		
		/// <summary>
		/// Adds an entry under carItem.carId with all five upgrade levels at 1 and saves at once.
		/// The string overload below builds the same entry.
		/// </summary>
		public void AddCarToPlayer(CarItem carItem)
		{
			JSONObject jsonObj = new JSONObject(carsUnlocked);
			
			JSONObject carUnlockedData = new JSONObject();
			carUnlockedData.AddField("engineUpgradeLevel", 1);
			carUnlockedData.AddField("tireUpgradeLevel", 1);
			carUnlockedData.AddField("adrenalineTimeUpgradeLevel", 1);
			carUnlockedData.AddField("shieldUpgradeLevel", 1);
			carUnlockedData.AddField("fuelTankUpgradeLevel", 1);
			
			jsonObj.AddField(carItem.carId, carUnlockedData);
			
			carsUnlocked = jsonObj.ToString();
			SaveGame();
		}
		
		/// <summary>
		/// Same as the CarItem overload but takes the id directly. Start uses it to give car1 to
		/// new players.
		/// </summary>
		public void AddCarToPlayer(string carId)
		{
			JSONObject jsonObj = new JSONObject(carsUnlocked);
			
			JSONObject carUnlockedData = new JSONObject();
			carUnlockedData.AddField("engineUpgradeLevel", 1);
			carUnlockedData.AddField("tireUpgradeLevel", 1);
			carUnlockedData.AddField("adrenalineTimeUpgradeLevel", 1);
			carUnlockedData.AddField("shieldUpgradeLevel", 1);
			carUnlockedData.AddField("fuelTankUpgradeLevel", 1);
			
			jsonObj.AddField(carId, carUnlockedData);
			
			carsUnlocked = jsonObj.ToString();
			SaveGame();
		}
		
		/// <summary>
		/// Adds to an integer counter kept in the playerMetadata JSON and returns the new value. A
		/// missing key starts from 0, so adding 2 to a key holding 3 returns 5, and adding 2 to a
		/// missing key returns 2. The result stays in memory until SaveGame runs.
		/// </summary>
		public int IncreasePlayerMetadataValue(string key, int valueToIncreaseBy)
		{
			int newValue;
			
			JSONObject playerMetadataJSONObject = new JSONObject(playerMetadata);
			
			if (playerMetadataJSONObject.HasField(key))
			{
				// The stored value's text must parse as an int, or Convert.ToInt32 throws
				// FormatException.
				newValue = Convert.ToInt32(playerMetadataJSONObject.GetField(key).ToString()) + valueToIncreaseBy;
				playerMetadataJSONObject.SetField(key, newValue);
			}
			else
			{
				newValue = valueToIncreaseBy;
				playerMetadataJSONObject.SetField(key, newValue);
			}

			playerMetadata = playerMetadataJSONObject.ToString();
			
			return newValue;
		}

		/// <summary>
		/// Returns the stored value as JSON text, or null when the key is absent.
		/// </summary>
		public string GetPlayerMetadataValue(string key)
		{
			JSONObject playerMetadataJSONObject = new JSONObject(playerMetadata);
			
			if (playerMetadataJSONObject.HasField(key))
			{
				return playerMetadataJSONObject.GetField(key).ToString();
			}

			return null;
		}

		/// <summary>
		/// Returns the car's entry from a fresh parse of carsUnlocked, so edits to the returned
		/// object do not reach carsUnlocked; use SetCarData to change it.
		/// </summary>
		public JSONObject GetCarData(string carId)
		{
			JSONObject jsonObj = new JSONObject(carsUnlocked);
			return jsonObj.GetField(carId);
		}
		
		/// <summary>
		/// Writes one int value into an existing car entry; values of any other runtime type are
		/// ignored. Nothing is saved until the next SaveGame.
		/// </summary>
		public void SetCarData(string carId, string key, object val)
		{
			JSONObject jsonObj = new JSONObject(carsUnlocked);
			
			// val.GetType() throws NullReferenceException when val is null.
			if (Type.GetTypeCode(val.GetType()) == TypeCode.Int32)
			{
				jsonObj[carId].SetField(key, Convert.ToInt32(val));
			}
			
			carsUnlocked = jsonObj.ToString();
		}
		
		/// <summary>
		/// True when carsUnlocked has an entry for the id, which AddCarToPlayer creates.
		/// </summary>
		public bool HasCar(string carId)
		{
			JSONObject jsonObj = new JSONObject(carsUnlocked);
			return jsonObj.HasField(carId);
		} 

		/// <summary>
		/// Records the achievement as earned but not yet collected, stored as false, and saves at
		/// once.
		/// </summary>
		public void AddAchievementToPlayer(int achievementId)
		{
			
			JSONObject jsonObj = new JSONObject(achievements);
			
			jsonObj.AddField(achievementId.ToString(), false);

			achievements = jsonObj.ToString();
			SaveGame();
		}
		
		/// <summary>
		/// True for earned achievements, whether collected or not.
		/// </summary>
		public bool HasAchievement(int achievementId)
		{
			JSONObject jsonObj = new JSONObject(achievements);
			return jsonObj.HasField(achievementId.ToString());
		}
		
		/// <summary>
		/// Returns the stored flag as the text "true" or "false", and returns "false" for an id
		/// never recorded, so callers compare strings.
		/// </summary>
		public string AchievementCollected(int achievementId)
		{
			JSONObject jsonObj = new JSONObject(achievements);
			if (jsonObj.GetField(achievementId.ToString()) != null)
			{
				return jsonObj.GetField(achievementId.ToString()).ToString();
			}
			
			return "false";
		}

		/// <summary>
		/// Walks the values by index and counts those whose text is exactly "true"; keys are
		/// ignored.
		/// </summary>
		public int GetCollectedAchievementCount()
		{
			JSONObject jsonObj = new JSONObject(achievements);

			int count = 0;
			for (int i = 0; i < jsonObj.Count; i++)
			{
				if (jsonObj[i].ToString() == "true")
					count++;
			}
			return count;
		}
		
		/// <summary>
		/// Counts values whose text is exactly "false", i.e. achievements earned but not yet
		/// collected.
		/// </summary>
		public int GetUncollectedAchievementCount()
		{
			JSONObject jsonObj = new JSONObject(achievements);

			int count = 0;
			for (int i = 0; i < jsonObj.Count; i++)
			{
				if (jsonObj[i].ToString() == "false")
					count++;
			}
			return count;
		}

		/// <summary>
		/// Marks the achievement collected, adding it if it was never recorded, and saves at once.
		/// </summary>
		public void SetAchievementCollected(int achievementId)
		{
			JSONObject jsonObj = new JSONObject(achievements);
			
			jsonObj.SetField(achievementId.ToString(), true);
			
			achievements = jsonObj.ToString();
			SaveGame();
		}
		
		/// <summary>
		/// Sets one key in a chapter's entry. A missing chapter is first created with
		/// lastDistanceDriven 0, completed false, zombiesHit 0 and PathsShown 0. The value is
		/// written only if its runtime type is float, bool or int; a double, long or string still
		/// creates the chapter but leaves the key untouched. Nothing is saved here; the next
		/// SaveGame picks the change up.
		/// </summary>
		public void ChangeChaptersUnlockedFields(string chapterName, string chapterKey, object chapterValue)
		{
			JSONObject jsonObj = new JSONObject(chaptersUnlocked);
			
			if (!jsonObj.HasField(chapterName))
			{
				JSONObject newChapterData = new JSONObject();
				newChapterData.AddField("lastDistanceDriven", 0);
				newChapterData.AddField("completed", false);
				newChapterData.AddField("zombiesHit", 0);
				newChapterData.AddField("PathsShown", 0);
				jsonObj.AddField(chapterName, newChapterData);
			}
			
			// The boxed value keeps its exact type, so passing 5 stores an int and passing 5f
			// stores a float. A null value makes GetType throw.
			if (Type.GetTypeCode(chapterValue.GetType()) == TypeCode.Single)
			{
				jsonObj[chapterName].SetField(chapterKey, Convert.ToSingle(chapterValue));
			}
			
			if (Type.GetTypeCode(chapterValue.GetType()) == TypeCode.Boolean)
			{
				jsonObj[chapterName].SetField(chapterKey, Convert.ToBoolean(chapterValue));
			}
			
			if (Type.GetTypeCode(chapterValue.GetType()) == TypeCode.Int32)
			{
				jsonObj[chapterName].SetField(chapterKey, Convert.ToInt32(chapterValue));
			}
			
			chaptersUnlocked = jsonObj.ToString();
		}

		/// <summary>
		/// Returns 0 when the chapter has no entry. Otherwise PathsShown must hold integer text, or
		/// Convert.ToInt32 throws.
		/// </summary>
		public int GetChapterPathsShown(string chapterName)
		{
			JSONObject jsonObj = new JSONObject(chaptersUnlocked);
			if (!jsonObj.HasField(chapterName))
			{
				return 0;
			}

			return Convert.ToInt32(jsonObj[chapterName].GetField("PathsShown").ToString());
		}
		
		/// <summary>
		/// Logs the full chapters JSON on every call, then reports whether the chapter has an
		/// entry.
		/// </summary>
		public bool HasChapter(string chapterName)
		{
			Debug.Log("chaptersUnlocked: " + chaptersUnlocked);
			JSONObject jsonObj = new JSONObject(chaptersUnlocked);
			return jsonObj.HasField(chapterName);
		}

		/// <summary>
		/// Stores the path id as an int under PathsShown, creating the chapter entry if needed.
		/// </summary>
		public void SetGetChapterPathsShown(string sceneName, int directionPathId)
		{
			ChangeChaptersUnlockedFields(sceneName, "PathsShown", directionPathId);
		}
		
		/// <summary>
		/// Target of the InvokeRepeating call in Start.
		/// </summary>
		void PeriodicSaveGame()
		{
			SaveGame();
		}

		/// <summary>
		/// Writes the local save when any tracked field differs from the disk snapshot. Then, when
		/// the player is logged in, it starts a server sync whether or not the file was written.
		/// The file holds the fields as MiniJSON plus a SHA1 checksum of that same JSON, all
		/// encrypted by Cipher, and LoadGame checks it by computing the hash again.
		/// </summary>
		public void SaveGame()
		{
			// HasSomethingChanged updates the snapshot as it compares, so each change is reported
			// only once, and the write below has to follow it.
			if (HasSomethingChanged())
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();

				dictionary["playerMetadata"] = playerMetadata;
				// Refreshes lastPlayDate after the snapshot was taken. Unless the next save falls
				// within the same second, it sees lastPlayDate as changed and writes again.
				dictionary["lastPlayDate"] = lastPlayDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
				dictionary["musicOn"] = musicOn;
				dictionary["sfxOn"] = sfxOn;
				dictionary["vibrationsOn"] = vibrationsOn;
				dictionary["notificationsOn"] = notificationsOn;
				dictionary["engineUpgradeLevel"] = engineUpgradeLevel;
				dictionary["tireUpgradeLevel"] = tireUpgradeLevel;
				dictionary["adrenalineTimeUpgradeLevel"] = adrenalineTimeUpgradeLevel;
				dictionary["shieldUpgradeLevel"] = shieldUpgradeLevel;
				dictionary["fuelTankUpgradeLevel"] = fuelTankUpgradeLevel;
				dictionary["zombBucks"] = zombBucks;
				dictionary["totalDistanceDriven"] = totalDistanceDriven;
				dictionary["zombiesHit"] = zombiesHit;
				dictionary["chaptersUnlocked"] = chaptersUnlocked;
				dictionary["achievements"] = achievements;
				dictionary["collectedAchievements"] = collectedAchievements;
				dictionary["carsUnlocked"] = carsUnlocked;
				dictionary["giftsReceived"] = giftsReceived;
				// Always stored as false, so any save written here reads back as a returning
				// player.
				dictionary["firstTimePlay"] = false;
				dictionary["firstTimeChapterPlay"] = firstTimeChapterPlay;
				dictionary["adrenalineTutorialShown"] = adrenalineTutorialShown;
				dictionary["lastRewardReceived"] = lastRewardReceived;
				dictionary["nextGiftReceiveDate"] = nextGiftReceiveDate;
				dictionary["giftTimeMultiplier"] = giftTimeMultiplier;
				dictionary["lastRewardReceivedDate"] = lastRewardReceivedDate;
				dictionary["carsSliderSelectedPosition"] = carsSliderSelectedPosition;
				dictionary["menuSliderSelectedPosition"] = menuSliderSelectedPosition;
				dictionary["shownUpgradeTips"] = shownUpgradeTips;
				dictionary["doubleZombBucksOn"] = doubleZombBucksOn;
				
				// This first serialization is the text that gets hashed; it has no data_checksum
				// key yet.
				var playerData = MiniJSON.Json.Serialize(dictionary);
				using (SHA1 sha1Hash = SHA1.Create())
				{
					string checkSumContent = Cipher.GetSha1Hash(sha1Hash, playerData);
					// The checksum is added after hashing and the dictionary is serialized again
					// with it. LoadGame removes this key and serializes again to get back the
					// hashed text, so both sides must produce identical JSON, key order and number
					// format included, from the same values.
					dictionary["data_checksum"] = checkSumContent;
				}

				playerData = MiniJSON.Json.Serialize(dictionary);
				string encryptedPlayerData = Cipher.Encrypt(playerData);
				// Overwrites the whole file each time.
				File.WriteAllText(Application.persistentDataPath + "/playerData.dat", encryptedPlayerData);
			}
			
			if (IsLoggedIn())
			{
				// Started by name, so the coroutine must keep the name SaveGameDataToServer.
				StartCoroutine("SaveGameDataToServer");
			}
		}

		/// <summary>
		/// Reads the Facebook SDK's login state; server saves and loads run only when it is true.
		/// </summary>
		public bool IsLoggedIn()
		{
			return Facebook.Unity.FB.IsLoggedIn;
		}

		/// <summary>
		/// Compares each tracked field with the static ChangedPlayerDataForDisk copy, copies over
		/// every field that differs, and returns true if any did. Because the copy is updated here,
		/// a second call with no edits in between returns false.
		/// </summary>
		private bool HasSomethingChanged()
		{

			bool somethingChanged = false;
			if (playerMetadata != ChangedPlayerDataForDisk.playerMetadata)
			{
				ChangedPlayerDataForDisk.playerMetadata = playerMetadata;
				somethingChanged = true;
			}
			
			if (lastPlayDate != ChangedPlayerDataForDisk.lastPlayDate)
			{
				ChangedPlayerDataForDisk.lastPlayDate = lastPlayDate;
				somethingChanged = true;
			}
			
			if (lastRewardReceivedDate != ChangedPlayerDataForDisk.lastRewardReceivedDate)
			{
				ChangedPlayerDataForDisk.lastRewardReceivedDate = lastRewardReceivedDate;
				somethingChanged = true;
			}
			
			if (nextGiftReceiveDate != ChangedPlayerDataForDisk.nextGiftReceiveDate)
			{
				ChangedPlayerDataForDisk.nextGiftReceiveDate = nextGiftReceiveDate;
				somethingChanged = true;
			}

			if (firstTimePlay != ChangedPlayerDataForDisk.firstTimePlay)
			{
				ChangedPlayerDataForDisk.firstTimePlay = firstTimePlay;
				somethingChanged = true;
			}
			
			if (firstTimeChapterPlay != ChangedPlayerDataForDisk.firstTimeChapterPlay)
			{
				ChangedPlayerDataForDisk.firstTimeChapterPlay = firstTimeChapterPlay;
				somethingChanged = true;
			}
			
			if (firstTimeChapterPlay != ChangedPlayerDataForDisk.firstTimeChapterPlay)
			{
				ChangedPlayerDataForDisk.firstTimeChapterPlay = firstTimeChapterPlay;
				somethingChanged = true;
			}
			
			if (adrenalineTutorialShown != ChangedPlayerDataForDisk.adrenalineTutorialShown)
			{
				ChangedPlayerDataForDisk.adrenalineTutorialShown = adrenalineTutorialShown;
				somethingChanged = true;
			}

			if (musicOn != ChangedPlayerDataForDisk.musicOn)
			{
				ChangedPlayerDataForDisk.musicOn = musicOn;
				somethingChanged = true;
			}
			
			if (sfxOn != ChangedPlayerDataForDisk.sfxOn)
			{
				ChangedPlayerDataForDisk.sfxOn = sfxOn;
				somethingChanged = true;
			}
			
			if (vibrationsOn != ChangedPlayerDataForDisk.vibrationsOn)
			{
				ChangedPlayerDataForDisk.vibrationsOn = vibrationsOn;
				somethingChanged = true;
			}
			
			if (notificationsOn != ChangedPlayerDataForDisk.notificationsOn)
			{
				ChangedPlayerDataForDisk.notificationsOn = notificationsOn;
				somethingChanged = true;
			}
			
			if (engineUpgradeLevel != ChangedPlayerDataForDisk.engineUpgradeLevel)
			{
				ChangedPlayerDataForDisk.engineUpgradeLevel = engineUpgradeLevel;
				somethingChanged = true;
			}
			
			if (tireUpgradeLevel != ChangedPlayerDataForDisk.tireUpgradeLevel)
			{
				ChangedPlayerDataForDisk.tireUpgradeLevel = tireUpgradeLevel;
				somethingChanged = true;
			}
			
			if (adrenalineTimeUpgradeLevel != ChangedPlayerDataForDisk.adrenalineTimeUpgradeLevel)
			{
				ChangedPlayerDataForDisk.adrenalineTimeUpgradeLevel = adrenalineTimeUpgradeLevel;
				somethingChanged = true;
			}
			
			if (shieldUpgradeLevel != ChangedPlayerDataForDisk.shieldUpgradeLevel)
			{
				ChangedPlayerDataForDisk.shieldUpgradeLevel = shieldUpgradeLevel;
				somethingChanged = true;
			}
			
			if (fuelTankUpgradeLevel != ChangedPlayerDataForDisk.fuelTankUpgradeLevel)
			{
				ChangedPlayerDataForDisk.fuelTankUpgradeLevel = fuelTankUpgradeLevel;
				somethingChanged = true;
			}
			
			if (zombBucks != ChangedPlayerDataForDisk.zombBucks)
			{
				ChangedPlayerDataForDisk.zombBucks = zombBucks;
				somethingChanged = true;
			}
			
			if (totalDistanceDriven != ChangedPlayerDataForDisk.totalDistanceDriven)
			{
				ChangedPlayerDataForDisk.totalDistanceDriven = totalDistanceDriven;
				somethingChanged = true;
			}
			if (zombiesHit != ChangedPlayerDataForDisk.zombiesHit)
			{
				ChangedPlayerDataForDisk.zombiesHit = zombiesHit;
				somethingChanged = true;
			}
			
			if (chaptersUnlocked != ChangedPlayerDataForDisk.chaptersUnlocked)
			{
				ChangedPlayerDataForDisk.chaptersUnlocked = chaptersUnlocked;
				somethingChanged = true;
			}
			
			if (achievements != ChangedPlayerDataForDisk.achievements)
			{
				ChangedPlayerDataForDisk.achievements = achievements;
				somethingChanged = true;
			}

			if (collectedAchievements != ChangedPlayerDataForDisk.collectedAchievements)
			{
				ChangedPlayerDataForDisk.collectedAchievements = collectedAchievements;
				somethingChanged = true;
			}

			if (giftsReceived != ChangedPlayerDataForDisk.giftsReceived)
			{
				ChangedPlayerDataForDisk.giftsReceived = giftsReceived;
				somethingChanged = true;
			}
			
			if (lastRewardReceived != ChangedPlayerDataForDisk.lastRewardReceived)
			{
				ChangedPlayerDataForDisk.lastRewardReceived = lastRewardReceived;
				somethingChanged = true;
			}

			if (giftTimeMultiplier != ChangedPlayerDataForDisk.giftTimeMultiplier)
			{
				ChangedPlayerDataForDisk.giftTimeMultiplier = giftTimeMultiplier;
				somethingChanged = true;
			}
			
			if (carsSliderSelectedPosition != ChangedPlayerDataForDisk.carsSliderSelectedPosition)
			{
				ChangedPlayerDataForDisk.carsSliderSelectedPosition = carsSliderSelectedPosition;
				somethingChanged = true;
			}
			
			if (menuSliderSelectedPosition != ChangedPlayerDataForDisk.menuSliderSelectedPosition)
			{
				ChangedPlayerDataForDisk.menuSliderSelectedPosition = menuSliderSelectedPosition;
				somethingChanged = true;
			}
			
			if (shownUpgradeTips != ChangedPlayerDataForDisk.shownUpgradeTips)
			{
				ChangedPlayerDataForDisk.shownUpgradeTips = shownUpgradeTips;
				somethingChanged = true;
			}
			
			if (doubleZombBucksOn != ChangedPlayerDataForDisk.doubleZombBucksOn)
			{
				ChangedPlayerDataForDisk.doubleZombBucksOn = doubleZombBucksOn;
				somethingChanged = true;
			}
			
			return somethingChanged;
		}
		
		/// <summary>
		/// Sends only the fields that differ from the static ChangedPlayerDataForServer copy,
		/// updating that copy as it goes. Before comparing, it records the copy's values so that a
		/// failed request can put back the fields that were in the payload. The next call then
		/// sends those fields again. If nothing differs, no request is made.
		/// </summary>
		IEnumerator SaveGameDataToServer()
		{
			JSONObject jsonData = new JSONObject();
			// Every payload carries the Facebook user id and full name from FBManager.
			jsonData.AddField("fbUserId", FBManager.GetFBUserId());
			jsonData.AddField("fullName", FBManager.GetFBFullName());
			
			// What the server last got. A failed save puts back the fields it sent, so the next
			// save sends them again.
			PropertyInfo[] sentFields = typeof(ChangedPlayerDataForServer).GetProperties();
			// GetValue(null) reads static properties, so every public property of
			// ChangedPlayerDataForServer has to be static for this line to work.
			object[] lastSent = Array.ConvertAll(sentFields, field => field.GetValue(null));
			bool somethingChanged = false;
			
			if (playerMetadata != ChangedPlayerDataForServer.playerMetadata)
			{
				ChangedPlayerDataForServer.playerMetadata = playerMetadata;
				// Fields holding JSON text are embedded as parsed JSON objects rather than as
				// strings, using JSONObject.Create.
				jsonData.AddField("playerMetadata", JSONObject.Create(playerMetadata));
				somethingChanged = true;
			}
			
			if (carsUnlocked != ChangedPlayerDataForServer.carsUnlocked)
			{
				ChangedPlayerDataForServer.carsUnlocked = carsUnlocked;
				jsonData.AddField("carsUnlocked", JSONObject.Create(carsUnlocked));
				somethingChanged = true;
			}
			
			if (chaptersUnlocked != ChangedPlayerDataForServer.chaptersUnlocked)
			{
				ChangedPlayerDataForServer.chaptersUnlocked = chaptersUnlocked;
				jsonData.AddField("chaptersUnlocked", JSONObject.Create(chaptersUnlocked));
				somethingChanged = true;
			}
			
			if (collectedAchievements != ChangedPlayerDataForServer.collectedAchievements)
			{
				ChangedPlayerDataForServer.collectedAchievements = collectedAchievements;
				jsonData.AddField("collectedAchievements", JSONObject.Create(collectedAchievements));
				somethingChanged = true;
			}
			
			if (giftsReceived != ChangedPlayerDataForServer.giftsReceived)
			{
				ChangedPlayerDataForServer.giftsReceived = giftsReceived;
				jsonData.AddField("giftsReceived", giftsReceived);
				somethingChanged = true;
			}
			
			if (nextGiftReceiveDate != ChangedPlayerDataForServer.nextGiftReceiveDate)
			{
				ChangedPlayerDataForServer.nextGiftReceiveDate = nextGiftReceiveDate;
				jsonData.AddField("nextGiftReceiveDate", nextGiftReceiveDate);
				somethingChanged = true;
			}
			
			if (lastPlayDate != ChangedPlayerDataForServer.lastPlayDate)
			{
				ChangedPlayerDataForServer.lastPlayDate = lastPlayDate;
				jsonData.AddField("lastPlayDate", lastPlayDate);
				somethingChanged = true;
			}
			
			if (lastRewardReceivedDate != ChangedPlayerDataForServer.lastRewardReceivedDate)
			{
				ChangedPlayerDataForServer.lastRewardReceivedDate = lastRewardReceivedDate;
				jsonData.AddField("lastRewardReceivedDate", lastRewardReceivedDate);
				somethingChanged = true;
			}
			
			if (totalDistanceDriven != ChangedPlayerDataForServer.totalDistanceDriven)
			{
				ChangedPlayerDataForServer.totalDistanceDriven = totalDistanceDriven;
				jsonData.AddField("totalDistanceDriven", totalDistanceDriven);
				somethingChanged = true;
				
				// When the total distance changes, the ZombRunFreeMode1 chapter's
				// lastDistanceDriven is sent too, as lastDistanceDrivenInZrfm1, but only if that
				// chapter has an entry.
				JSONObject chaptersUnlockedJsonObj = new JSONObject(chaptersUnlocked);

				if (chaptersUnlockedJsonObj.HasField("ZombRunFreeMode1"))
				{
					jsonData.AddField("lastDistanceDrivenInZrfm1", Convert.ToSingle(chaptersUnlockedJsonObj.GetField("ZombRunFreeMode1").GetField("lastDistanceDriven").ToString()));	
				}

			}
			
			if (zombBucks != ChangedPlayerDataForServer.zombBucks)
			{
				ChangedPlayerDataForServer.zombBucks = zombBucks;
				jsonData.AddField("zombBucks", zombBucks);
				somethingChanged = true;
			}
			
			if (zombiesHit != ChangedPlayerDataForServer.zombiesHit)
			{
				ChangedPlayerDataForServer.zombiesHit = zombiesHit;
				jsonData.AddField("zombiesHit", zombiesHit);
				somethingChanged = true;
				
				// Same pairing for zombies hit: that chapter's zombiesHit is sent as
				// zombiesHitInZrfm1, converted to float.
				JSONObject chaptersUnlockedJsonObj = new JSONObject(chaptersUnlocked);

				if (chaptersUnlockedJsonObj.HasField("ZombRunFreeMode1"))
				{
					jsonData.AddField("zombiesHitInZrfm1", Convert.ToSingle(chaptersUnlockedJsonObj.GetField("ZombRunFreeMode1").GetField("zombiesHit").ToString()));	
				}
			}
			
			if (engineUpgradeLevel != ChangedPlayerDataForServer.engineUpgradeLevel)
			{
				ChangedPlayerDataForServer.engineUpgradeLevel = engineUpgradeLevel;
				jsonData.AddField("engineUpgradeLevel", engineUpgradeLevel);
				somethingChanged = true;
			}
			
			if (tireUpgradeLevel != ChangedPlayerDataForServer.tireUpgradeLevel)
			{
				ChangedPlayerDataForServer.tireUpgradeLevel = tireUpgradeLevel;
				jsonData.AddField("tireUpgradeLevel", tireUpgradeLevel);
				somethingChanged = true;
			}
			
			if (adrenalineTimeUpgradeLevel != ChangedPlayerDataForServer.adrenalineTimeUpgradeLevel)
			{
				ChangedPlayerDataForServer.adrenalineTimeUpgradeLevel = adrenalineTimeUpgradeLevel;
				jsonData.AddField("adrenalineTimeUpgradeLevel", adrenalineTimeUpgradeLevel);
				somethingChanged = true;
			}
			
			if (shieldUpgradeLevel != ChangedPlayerDataForServer.shieldUpgradeLevel)
			{
				ChangedPlayerDataForServer.shieldUpgradeLevel = shieldUpgradeLevel;
				jsonData.AddField("shieldUpgradeLevel", shieldUpgradeLevel);
				somethingChanged = true;
			}
			
			if (fuelTankUpgradeLevel != ChangedPlayerDataForServer.fuelTankUpgradeLevel)
			{
				ChangedPlayerDataForServer.fuelTankUpgradeLevel = fuelTankUpgradeLevel;
				jsonData.AddField("fuelTankUpgradeLevel", fuelTankUpgradeLevel);
				somethingChanged = true;
			}

			if (achievements != ChangedPlayerDataForServer.achievements)
			{
				ChangedPlayerDataForServer.achievements = achievements;
				jsonData.AddField("achievements", JSONObject.Create(achievements));
				somethingChanged = true;
			}
			
			if (giftTimeMultiplier != ChangedPlayerDataForServer.giftTimeMultiplier)
			{
				ChangedPlayerDataForServer.giftTimeMultiplier = giftTimeMultiplier;
				jsonData.AddField("giftTimeMultiplier", giftTimeMultiplier);
				somethingChanged = true;
			}
			
			if (firstTimeChapterPlay != ChangedPlayerDataForServer.firstTimeChapterPlay)
			{
				ChangedPlayerDataForServer.firstTimeChapterPlay = firstTimeChapterPlay;
				jsonData.AddField("firstTimeChapterPlay", firstTimeChapterPlay);
				somethingChanged = true;
			}	
			
			if (adrenalineTutorialShown != ChangedPlayerDataForServer.adrenalineTutorialShown)
			{
				ChangedPlayerDataForServer.adrenalineTutorialShown = adrenalineTutorialShown;
				jsonData.AddField("adrenalineTutorialShown", adrenalineTutorialShown);
				somethingChanged = true;
			}
			
			if (shownUpgradeTips != ChangedPlayerDataForServer.shownUpgradeTips)
			{
				ChangedPlayerDataForServer.shownUpgradeTips = shownUpgradeTips;
				jsonData.AddField("shownUpgradeTips", JSONObject.Create(shownUpgradeTips));
				somethingChanged = true;
			}
			
			if (carsSliderSelectedPosition != ChangedPlayerDataForServer.carsSliderSelectedPosition)
			{
				ChangedPlayerDataForServer.carsSliderSelectedPosition = carsSliderSelectedPosition;
				jsonData.AddField("carsSliderSelectedPosition", carsSliderSelectedPosition);
				somethingChanged = true;
			}
			
			if (menuSliderSelectedPosition != ChangedPlayerDataForServer.menuSliderSelectedPosition)
			{
				ChangedPlayerDataForServer.menuSliderSelectedPosition = menuSliderSelectedPosition;
				jsonData.AddField("menuSliderSelectedPosition", menuSliderSelectedPosition);
				somethingChanged = true;
			}
			if (doubleZombBucksOn != ChangedPlayerDataForServer.doubleZombBucksOn)
			{
				ChangedPlayerDataForServer.doubleZombBucksOn = doubleZombBucksOn;
				jsonData.AddField("doubleZombBucksOn", doubleZombBucksOn);
				somethingChanged = true;
			}
			
			// Skips the network entirely when no field differs.
			if (somethingChanged)
			{
				WWWForm form = new WWWForm();
				form.AddField("json", jsonData.ToString());
				Debug.Log("Save Data To Server jsonData.ToString(): "+jsonData.ToString());
				// Posts the payload as one form field named json; the API key is part of the path.
				UnityWebRequest www = UnityWebRequest.Post(serverUrl + "/api/save-player-data/" + serverAPIKey, form);
				// Yields until the request completes, so the code below runs on a later frame, and
				// another save can start its own coroutine in the meantime.
				yield return www.Send();
			 
				if(www.isError) {
					Debug.Log(www.error);
					for (int i = 0; i < sentFields.Length; i++)
					{
						// Restores values by matching property names to payload keys, so each
						// ChangedPlayerDataForServer property must share its name with the key
						// used above. Keys with no property of the same name are skipped.
						if (jsonData.HasField(sentFields[i].Name)) sentFields[i].SetValue(null, lastSent[i]);
					}
				}
				else {
					Debug.Log("Player data saved to server");
				}
			}
		}

		/// <summary>
		/// Loads the local save if the file exists, and otherwise leaves the Awake defaults. It
		/// decrypts and parses the file, then checks the stored SHA1 against a hash of the
		/// remaining JSON before copying any field.
		/// </summary>
		public void LoadGame()
		{
			if (File.Exists(Application.persistentDataPath + "/playerData.dat"))
			{
				string fileContent = File.ReadAllText(Application.persistentDataPath + "/playerData.dat");
				string decryptData = Cipher.Decrypt(fileContent);
				// If the parse result is not a dictionary, the as cast gives null and the next
				// access throws.
				Dictionary<string, object> jsonDict = MiniJSON.Json.Deserialize(decryptData) as Dictionary<string, object>;

				using (SHA1 sha1Hash = SHA1.Create())
				{
					string currentHashCheckSum = System.Convert.ToString(jsonDict["data_checksum"]);

					// The checksum key has to be removed before serializing again, because it was
					// not present when SaveGame computed the hash.
					jsonDict.Remove("data_checksum");
					
					string dataToHash = MiniJSON.Json.Serialize(jsonDict);
					
					if (Cipher.VerifySha1Hash(sha1Hash, dataToHash, currentHashCheckSum))
					{
						Debug.Log("The save hashes are the same.");
					}
					else
					{
						Debug.Log("The save hashes are not same.");
						// On a mismatch the file is deleted and the app is asked to quit. The
						// return stops the load in case Quit does not end the process at once, as
						// in the editor, which leaves the defaults in place.
						File.Delete(Application.persistentDataPath + "/playerData.dat");
						Application.Quit();
						return;
					}

				}

				// Only playerMetadata may be absent. Every other key is read with the indexer, and
				// a missing one throws KeyNotFoundException.
				playerMetadata = !jsonDict.ContainsKey("playerMetadata") ? string.Empty: System.Convert.ToString(jsonDict["playerMetadata"]);
				lastPlayDate = System.Convert.ToString(jsonDict["lastPlayDate"]);
				musicOn = System.Convert.ToBoolean(jsonDict["musicOn"]);
				sfxOn = System.Convert.ToBoolean(jsonDict["sfxOn"]);
				vibrationsOn = System.Convert.ToBoolean(jsonDict["vibrationsOn"]);
				notificationsOn = System.Convert.ToBoolean(jsonDict["notificationsOn"]);
				engineUpgradeLevel = System.Convert.ToInt32(jsonDict["engineUpgradeLevel"]);
				tireUpgradeLevel = System.Convert.ToInt32(jsonDict["tireUpgradeLevel"]);
				adrenalineTimeUpgradeLevel = System.Convert.ToInt32(jsonDict["adrenalineTimeUpgradeLevel"]);
				shieldUpgradeLevel = System.Convert.ToInt32(jsonDict["shieldUpgradeLevel"]);
				fuelTankUpgradeLevel = System.Convert.ToInt32(jsonDict["fuelTankUpgradeLevel"]);
				zombBucks = System.Convert.ToInt32(jsonDict["zombBucks"]);
				totalDistanceDriven = System.Convert.ToSingle(jsonDict["totalDistanceDriven"]);
				zombiesHit = System.Convert.ToInt32(jsonDict["zombiesHit"]);
				chaptersUnlocked = System.Convert.ToString(jsonDict["chaptersUnlocked"]);
				achievements = System.Convert.ToString(jsonDict["achievements"]);
				collectedAchievements = System.Convert.ToString(jsonDict["collectedAchievements"]);
				carsUnlocked = System.Convert.ToString(jsonDict["carsUnlocked"]);
				giftsReceived = System.Convert.ToInt32(jsonDict["giftsReceived"]);
				firstTimePlay = System.Convert.ToBoolean(jsonDict["firstTimePlay"]);
				lastRewardReceived = System.Convert.ToInt32(jsonDict["lastRewardReceived"]);
				lastRewardReceivedDate = System.Convert.ToString(jsonDict["lastRewardReceivedDate"]);
				nextGiftReceiveDate = System.Convert.ToString(jsonDict["nextGiftReceiveDate"]);
				giftTimeMultiplier = System.Convert.ToInt32(jsonDict["giftTimeMultiplier"]);
				firstTimeChapterPlay = System.Convert.ToBoolean(jsonDict["firstTimeChapterPlay"]);
				adrenalineTutorialShown = System.Convert.ToBoolean(jsonDict["adrenalineTutorialShown"]);
				carsSliderSelectedPosition = System.Convert.ToInt32(jsonDict["carsSliderSelectedPosition"]);
				menuSliderSelectedPosition = System.Convert.ToInt32(jsonDict["menuSliderSelectedPosition"]);
				shownUpgradeTips = System.Convert.ToString(jsonDict["shownUpgradeTips"]);
				doubleZombBucksOn = System.Convert.ToBoolean(jsonDict["doubleZombBucksOn"]);
				// Recounts achievements and cars from the freshly loaded JSON strings.
				SetupData();
			}
		}
		
		/// <summary>
		/// Starts the server load and calls callback when it finishes, whether or not the player is
		/// logged in and whether or not the request succeeds.
		/// </summary>
		public void LoadGameDataFromServer(Action callback)
		{
			StartCoroutine(LoadGameDataFromServerCoroutine(callback));
		}
		
		IEnumerator LoadGameDataFromServerCoroutine(Action callback)
		{
			// A player who is not logged in skips straight to the callback, with local data
			// untouched.
			if (IsLoggedIn())
			{
				JSONObject jsonData = new JSONObject();
				jsonData.AddField("fbUserId", FBManager.GetFBUserId());
				jsonData.AddField("fullName", FBManager.GetFBFullName());
				
				WWWForm form = new WWWForm();
				form.AddField("json", jsonData.ToString()); 
				UnityWebRequest www = UnityWebRequest.Post(serverUrl + "/api/get-player-data/" + serverAPIKey, form);
				yield return www.Send();
			 
				if(www.isError) {
					Debug.Log(www.error);
				}
				else {
					
					
					JSONObject playerGameDataJSON = JSONObject.Create(www.downloadHandler.text);
					
					Debug.Log("playerGameDataJSON: "+playerGameDataJSON);
					
					// An empty reply object means there is no record to apply;
					// dataLoadedFromServer is still set below.
					if (playerGameDataJSON.Count != 0)
					{
						
						// The server sends booleans as 0 or 1. When first_time_data_stored is 0,
						// the local state is pushed up through SaveGame instead of being replaced.
						if (!Convert.ToBoolean(Convert.ToInt32(playerGameDataJSON.GetField("first_time_data_stored").ToString())))
						{
							SaveGame();
						}
						else
						{
								
							// Fields holding JSON text arrive as quoted, escaped strings. Trimming
							// the quotes and deleting every backslash turns them back into raw
							// JSON, which also drops any backslash inside the values.
							playerMetadata = playerGameDataJSON.GetField("player_metadata").ToString().Trim('\"').Replace("\\", String.Empty);
							carsUnlocked = playerGameDataJSON.GetField("cars_unlocked").ToString().Trim('\"').Replace("\\", String.Empty);
							chaptersUnlocked = playerGameDataJSON.GetField("chapters_unlocked").ToString().Trim('\"').Replace("\\", String.Empty);
							collectedAchievements = playerGameDataJSON.GetField("collected_achievements").ToString().Trim('\"').Replace("\\", String.Empty);
							giftsReceived = Convert.ToInt32(playerGameDataJSON.GetField("gifts_received").ToString());
							nextGiftReceiveDate = playerGameDataJSON.GetField("next_gift_receive_date").ToString().Replace("\"", string.Empty);
							lastPlayDate = playerGameDataJSON.GetField("last_play_date").ToString().Replace("\"", string.Empty);
							lastRewardReceivedDate = playerGameDataJSON.GetField("last_reward_received_date").ToString().Replace("\"", string.Empty);
							// Convert.ToInt32 on the reply text needs an integer string; a decimal
							// distance would throw FormatException.
							totalDistanceDriven = Convert.ToInt32(playerGameDataJSON.GetField("total_distance_driven").ToString());
							zombBucks = Convert.ToInt32(playerGameDataJSON.GetField("zomb_bucks").ToString());
							zombiesHit = Convert.ToInt32(playerGameDataJSON.GetField("zombies_hit").ToString());
							engineUpgradeLevel = Convert.ToInt32(playerGameDataJSON.GetField("engine_upgrade_level").ToString());
							tireUpgradeLevel = Convert.ToInt32(playerGameDataJSON.GetField("tire_upgrade_level").ToString());
							adrenalineTimeUpgradeLevel = Convert.ToInt32(playerGameDataJSON.GetField("adrenaline_time_upgrade_level").ToString());
							shieldUpgradeLevel = Convert.ToInt32(playerGameDataJSON.GetField("shield_upgrade_level").ToString());
							fuelTankUpgradeLevel = Convert.ToInt32(playerGameDataJSON.GetField("fuel_tank_upgrade_level").ToString());
							achievements = playerGameDataJSON.GetField("achievements").ToString().Trim('\"').Replace("\\", String.Empty);
							firstTimePlay = Convert.ToBoolean(Convert.ToInt32(playerGameDataJSON.GetField("first_time_play").ToString()));
							giftTimeMultiplier = Convert.ToInt32(playerGameDataJSON.GetField("gift_time_multiplier").ToString());
							firstTimeChapterPlay = Convert.ToBoolean(Convert.ToInt32(playerGameDataJSON.GetField("first_time_chapter_play").ToString()));
							adrenalineTutorialShown = Convert.ToBoolean(Convert.ToInt32(playerGameDataJSON.GetField("adrenaline_tutorial_shown").ToString()));
							shownUpgradeTips = playerGameDataJSON.GetField("shown_upgrade_tips").ToString().Trim('\"').Replace("\\", String.Empty);
							fbFullName = playerGameDataJSON.GetField("full_name").ToString().Replace("\"", string.Empty);
							playerName = playerGameDataJSON.GetField("player_name").ToString().Replace("\"", string.Empty);
							carsSliderSelectedPosition = Convert.ToInt32(playerGameDataJSON.GetField("cars_slider_selected_position").ToString());
							menuSliderSelectedPosition = Convert.ToInt32(playerGameDataJSON.GetField("menu_slider_selected_position").ToString());
							doubleZombBucksOn = Convert.ToBoolean(Convert.ToInt32(playerGameDataJSON.GetField("double_zomb_bucks_on").ToString()));
							
							// Copies the loaded values into the server snapshot, so the next
							// SaveGameDataToServer sends only changes made after this load. The
							// disk snapshot is not touched, so a later SaveGame treats these
							// values as changed wherever they differ from what was last written.
							ChangedPlayerDataForServer.playerMetadata = playerMetadata;
							ChangedPlayerDataForServer.carsUnlocked = carsUnlocked;
							ChangedPlayerDataForServer.chaptersUnlocked = chaptersUnlocked;
							ChangedPlayerDataForServer.collectedAchievements = collectedAchievements;
							ChangedPlayerDataForServer.giftsReceived = giftsReceived;
							ChangedPlayerDataForServer.nextGiftReceiveDate = nextGiftReceiveDate;
							ChangedPlayerDataForServer.lastPlayDate = lastPlayDate;
							ChangedPlayerDataForServer.lastRewardReceivedDate = lastRewardReceivedDate;
							ChangedPlayerDataForServer.totalDistanceDriven = totalDistanceDriven;
							ChangedPlayerDataForServer.zombBucks = zombBucks;
							ChangedPlayerDataForServer.zombiesHit = zombiesHit;
							ChangedPlayerDataForServer.engineUpgradeLevel = engineUpgradeLevel;
							ChangedPlayerDataForServer.tireUpgradeLevel = tireUpgradeLevel;
							ChangedPlayerDataForServer.adrenalineTimeUpgradeLevel = adrenalineTimeUpgradeLevel;
							ChangedPlayerDataForServer.shieldUpgradeLevel = shieldUpgradeLevel;
							ChangedPlayerDataForServer.fuelTankUpgradeLevel = fuelTankUpgradeLevel;
							ChangedPlayerDataForServer.achievements = achievements;
							ChangedPlayerDataForServer.firstTimePlay = firstTimePlay;
							ChangedPlayerDataForServer.giftTimeMultiplier = giftTimeMultiplier;
							ChangedPlayerDataForServer.firstTimeChapterPlay = firstTimeChapterPlay;
							ChangedPlayerDataForServer.adrenalineTutorialShown = adrenalineTutorialShown;
							ChangedPlayerDataForServer.shownUpgradeTips = shownUpgradeTips;
							ChangedPlayerDataForServer.carsSliderSelectedPosition = carsSliderSelectedPosition;
							ChangedPlayerDataForServer.menuSliderSelectedPosition = menuSliderSelectedPosition;
							ChangedPlayerDataForServer.doubleZombBucksOn = doubleZombBucksOn;
							
							SetupData();
						}
					}
					
					dataLoadedFromServer = true;
					
					Debug.Log("loaded from server");
				}
			}
			// Called on every path, including errors and players who are not logged in.
			callback();
		}
		
		/// <summary>
		/// Asks the server for its time and hands the result, in local time, to callback. If the
		/// request fails, callback is never called.
		/// </summary>
		public void GetServerTime(Action<DateTime> callback)
		{
			StartCoroutine(GetServerTimeCoroutine(callback));
		}
		
		IEnumerator GetServerTimeCoroutine(Action<DateTime> callback)
		{
			UnityWebRequest www = UnityWebRequest.Get(serverUrl + "/api/get-server-time");
			yield return www.Send();
			 
			if(www.isError) {
				Debug.Log(www.error);
			}
			else {
				
				// Parses with Convert.ToDateTime using the current culture, and ToLocalTime treats
				// text without an offset as UTC. The stored value also feeds the daily reward
				// checks.
				localTimeFromServerTime = Convert.ToDateTime(www.downloadHandler.text).ToLocalTime();

				callback(localTimeFromServerTime);
			}
		}

		/// <summary>
		/// Uses the server time endpoint as a reachability probe: any request that completes
		/// without error counts as connected, and callback gets the result either way.
		/// </summary>
		public void CheckInternetConnection(Action<bool> callback)
		{
			StartCoroutine(CheckInternetConnectionCoroutine(callback));
		}
		
		IEnumerator CheckInternetConnectionCoroutine(Action<bool> callback)
		{
			UnityWebRequest www = UnityWebRequest.Get(serverUrl + "/api/get-server-time");
			yield return www.Send();
			 
			if(www.isError) {
				isConnected = false;
				callback(false);
			}
			else {
				isConnected = true;
				callback(true);
			}
		}
		

		/// <summary>
		/// Caches the entry counts of the achievements, collected achievements and cars JSON. The
		/// &lt;= -1 guard turns a negative Count into 0.
		/// </summary>
		private void SetupData()
		{
			JSONObject allAchievementsJsonObj = new JSONObject(achievements);
            achievementsCount = allAchievementsJsonObj.Count <= -1 ? 0 : allAchievementsJsonObj.Count;
			
			JSONObject collectedAchievementsJsonObj = new JSONObject(collectedAchievements);
            collectedAchievementsCount = collectedAchievementsJsonObj.Count <= -1 ? 0 : collectedAchievementsJsonObj.Count;

			JSONObject carsUnlockedJsonObj = new JSONObject(carsUnlocked);
            carsUnlockedCount = carsUnlockedJsonObj.Count <= -1 ? 0 : carsUnlockedJsonObj.Count;
		}

		/// <summary>
		/// Time.timeScale 0 stops scaled time; ResumeGame restores normal speed.
		/// </summary>
		public void PauseGame()
		{
			Time.timeScale = 0;
		}

		public void ResumeGame()
		{
			Time.timeScale = 1;
		}
		
		void OnDisable()
		{
		}

		/// <summary>
		/// Returns true only when server data has loaded, no reward was taken this session, and
		/// either this is the first play or the last reward fell on an earlier calendar day than
		/// the server-derived local date. If GetServerTime has not succeeded,
		/// localTimeFromServerTime keeps DateTime's default, no date is earlier than it, and the
		/// answer is false.
		/// </summary>
		public bool DailyRewardReady()
		{
			if (!dataLoadedFromServer)
			{
				return false;
			}
			
			if (dailyRewardReceived) return false;
			
			if (firstTimePlay) return true;
			
			// Only the Date parts are compared, so a reward taken at 23:59 makes a new one ready
			// at 00:00.
			DateTime lastRewardReceivedDateTimeObj = Convert.ToDateTime(lastRewardReceivedDate);
			DateTime currentDateTimeObj = localTimeFromServerTime;

			if (lastRewardReceivedDateTimeObj.Date < currentDateTimeObj.Date)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Picks the day in the 7-day streak. First play gives 1. A last reward exactly one
		/// calendar day before the server date continues the streak, wrapping from 7 back to 1. Any
		/// other gap, including 0 days, restarts at 1. For example, lastRewardReceived 3 taken
		/// yesterday gives 4, 7 taken yesterday gives 1, and 3 taken two days ago gives 1.
		/// </summary>
		public int WhichDailyRewardIsReady()
		{
			int rewardNo = 0;

			if (firstTimePlay)
			{
				rewardNo = 1;	
			}
			else
			{
				DateTime lastRewardReceivedDateTimeObj = Convert.ToDateTime(lastRewardReceivedDate);
				DateTime currentDateTimeObj = localTimeFromServerTime;

				if ((currentDateTimeObj.Date - lastRewardReceivedDateTimeObj.Date).Days == 1)
				{
					rewardNo = lastRewardReceived + 1;
					
					if (rewardNo == 8)
						rewardNo = 1;
				}
				else
				{
					rewardNo = 1;
				}
			}

			return rewardNo;
		}
		
		/// <summary>
		/// Maps a streak day to a reward: day 1 gives 100, day 2 gives 500, day 3 gives 1000, day 4
		/// gives 2000, days 5 and 6 give 5000 and day 7 gives 15000. Any other number gives 10.
		/// </summary>
		public int GetDailyRewardAmount(int rewardNo)
		{
			int rewardAmount = 0;
			
			switch (rewardNo)
			{
				case 1:
					rewardAmount = 100;
					break;
				case 2:
					rewardAmount = 500;
					break;
				case 3:
					rewardAmount = 1000;
					break;
				case 4:
					rewardAmount = 2000;
					break;
				case 5:
					rewardAmount = 5000;
					break;
				case 6:
					rewardAmount = 5000;
					break;
				case 7:
					rewardAmount = 15000;
					break;
				default:
					rewardAmount = 10;
					break;
			}

			return rewardAmount;
		}
		
		/// <summary>
		/// True once the shared engine level reaches the selected car's table entry count, which is
		/// 15 after InitializeUpgradePrices.
		/// </summary>
		public bool HasMaxEngineUpgradeLevel()
		{
			return engineUpgradeLevel >= carStats[selectedCarId].engineStats.upgradePrices.Count;
		}
		
		/// <summary>
		/// Same check for the tire level against the selected car's tire table.
		/// </summary>
		public bool HasMaxTireUpgradeLevel()
		{
			return tireUpgradeLevel >= carStats[selectedCarId].tireStats.upgradePrices.Count;
		}
		
		/// <summary>
		/// Same check for the adrenaline level against the adrenaline table.
		/// </summary>
		public bool HasMaxAdrenalineTimeUpgradeLevel()
		{
			return adrenalineTimeUpgradeLevel >= carStats[selectedCarId].adrenalineStats.upgradePrices.Count;
		}
		
		/// <summary>
		/// Same check for the shield level against the shield table.
		/// </summary>
		public bool HasMaxShieldUpgradeLevel()
		{
			return shieldUpgradeLevel >= carStats[selectedCarId].shieldStats.upgradePrices.Count;
		}
		
		/// <summary>
		/// Same check for the fuel tank level against the fuel table.
		/// </summary>
		public bool HasMaxFuelTankUpgradeLevel()
		{
			return fuelTankUpgradeLevel >= carStats[selectedCarId].fuelStats.upgradePrices.Count;
		}

		
		/// <summary>
		/// Stores the player position as a float under the scene chapter's lastDistanceDriven,
		/// creating the entry if needed. It is not saved until SaveGame runs.
		/// </summary>
		public void ChangeDistanceDriven(string sceneName, float playerPosition)
		{
			ChangeChaptersUnlockedFields(sceneName, "lastDistanceDriven", playerPosition);
		}
		
		/// <summary>
		/// The count is passed as a float, so the chapter's zombiesHit is stored as a float.
		/// </summary>
		public void ChangeZombiesHit(string sceneName, float zombiesHit)
		{
			ChangeChaptersUnlockedFields(sceneName, "zombiesHit", zombiesHit);
		}


		/// <summary>
		/// Computes a payout from the ratio 1165 / ZombRunChapter1's lastDistanceDriven, and that
		/// chapter must have an entry. The ratio goes through five bands that pay 3, 7, 11, 15 and
		/// 20 per unit, each band starting from the full totals of the bands below it (60, 140,
		/// 220, 300). A stored 58.25 gives ratio 20 and a payout of 60; 29.125 gives ratio 40 and
		/// 200. A ratio that fits no band (below 1, above 100 or between 20 and 21) returns 0, and
		/// a stored 0 gives an infinite ratio and so also 0.
		/// </summary>
		public float GetZombBucksFromDistance(float distance)
		{
			JSONObject chaptersUnlockedJsonObj = new JSONObject(chaptersUnlocked);
			
			float totalChapterDistance = 1165 / Convert.ToSingle(chaptersUnlockedJsonObj.GetField("ZombRunChapter1").GetField("lastDistanceDriven").ToString());

			float curPayout = 0;
			
			//stage 1 
			if (totalChapterDistance >= 1 && totalChapterDistance <= 20)
			{
				curPayout = totalChapterDistance * 3;
			}
			//stage 2
			if (totalChapterDistance >= 21 && totalChapterDistance <= 40)
			{
				curPayout = 60;
				curPayout += (totalChapterDistance - 20) * 7;
			}
			
			//stage 3
			if (totalChapterDistance >= 41 && totalChapterDistance <= 60)
			{
				curPayout = 60;
				curPayout += 140;
				curPayout += (totalChapterDistance - 40) * 11;
			}
			
			//stage 4 
			if (totalChapterDistance >= 61 && totalChapterDistance <= 80)
			{
				curPayout = 60;
				curPayout += 140;
				curPayout += 220;
				curPayout += (totalChapterDistance - 60) * 15;
			}
			
			//stage 5
			if (totalChapterDistance >= 81 && totalChapterDistance <= 100)
			{
				curPayout = 60;
				curPayout += 140;
				curPayout += 220;
				curPayout += 300;
				curPayout += (totalChapterDistance - 80) * 20;
			}
			
			return curPayout;
		}
		
		/// <summary>
		/// Sums a per-unit rate over the whole units 1 to distance, with the rate rising by 0.1
		/// every 10 units because i / 10 is integer division. Distance 25 gives 9 times 1 plus 10
		/// times 1.1 plus 6 times 1.2, which is 27.2. Below 1 the loop does not run and the sum is
		/// 0. The cost grows linearly with distance.
		/// </summary>
		public float GetZombBucksFromDistanceForFreeMode(float distance)
		{
			float moneySum = 0;
			
			for (int i = 1; i <= distance; i++)
			{
				moneySum = moneySum + (1 + Mathf.Floor(i / 10) * 0.1f);
			}
			
			return moneySum;
		}
		
		
		/// <summary>
		/// Returns ZombRunChapter1's stored lastDistanceDriven unchanged, or 0 when that chapter
		/// has no entry.
		/// </summary>
		public float GetHighestDrivenPercents()
		{
			JSONObject chaptersUnlockedJsonObj = new JSONObject(chaptersUnlocked);
			if (!chaptersUnlockedJsonObj.HasField("ZombRunChapter1"))
			{
				return 0f;
			}
			return Convert.ToSingle(chaptersUnlockedJsonObj.GetField("ZombRunChapter1").GetField("lastDistanceDriven").ToString());
		}

		public void QuitGame()
		{
			Application.Quit();
		}

		/// <summary>
		/// Opens this app's store listing through a market: URI built from Application.identifier.
		/// </summary>
		public void RateUs()
		{
			Application.OpenURL("market://details?id=" + Application.identifier);
		}



	}
}
