/*
 * Holds the profile as plain public fields with no methods, so other classes read and change it
 * directly and the serializer writes it out as it is.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The saved profile, written and read with Newtonsoft. A new one is a fresh profile: three slots
/// with one unlocked, the default hat, the first machine, and no daily task progress.
/// </summary>
public class PlayerData
{
	public int migrationVersion;
	/// <summary>
	/// Set to the local clock each time a PlayerData is built. When Newtonsoft deserializes a saved
	/// profile, this start time is replaced by the saved value if the JSON contains it.
	/// </summary>
	public DateTime StartedPlaying = DateTime.Now;
	public DateTime LastSavedTime;
	public bool IsCheating;
	public int GooglePlayStatus;
	public double playTimeInSeconds;

	public int coins;
	public int premiumCurrency;

	public int slotsAmount = 3;
	public int freeSlotsAmount = 1;
	public List<PlayerSlotContains> elementsInSlot = new List<PlayerSlotContains>();

	public string currentHat = "HAT_01";
	public List<string> ownedHats = new List<string>();

	/// <summary>
	/// This initializer runs on every construction, including deserialization, so the Areas data
	/// must already be loaded and hold at least one Machine entry before any PlayerData is created
	/// or read.
	/// </summary>
	public string currentMachine = DAO.GetAllFromCategoryName("Areas", "Machine")[0]["id"].ToString();
	public List<string> collectedToys = new List<string>();
	public Dictionary<string, DateTime> timeToGetCoinsPerToy = new Dictionary<string, DateTime>();
	public List<string> machineUnlockedSeenNotifications = new List<string>();
	public List<ItemPlayerData> itemsInTheMachine = new List<ItemPlayerData>();
	public Dictionary<string, List<ItemPlayerData>> itemsInTheMachineByMachine = new Dictionary<string, List<ItemPlayerData>>();
	public int currentMachineResets;
	public Dictionary<string, int> currentMachineResetsByMachine = new Dictionary<string, int>();
	public DateTime timeOfLastReset = DateTime.MinValue;
	public Dictionary<string, DateTime> timeOfLastResetByMachine = new Dictionary<string, DateTime>();
	public int spawnedAdsAmount;

	public int eggsOpenedAllTime;
	public int grabAttemptsAllTime;
	public bool hasReceivedAnyAchievement;
	public bool didBuyOrMissLimitedOffer;
	public bool ratedUs;
	public List<string> passcodesEarned = new List<string>();

	public int tutorialStep;
	public bool tutorialDone;
	public bool freeResetRedeemed;
	public int freeResetsEarned;

	public Dictionary<string, int> dailyTasks = new Dictionary<string, int>()
	{
		{ DailyTaskType.GRAB_EGG, 0 },
		{ DailyTaskType.OPEN_EGG, 0 },
		{ DailyTaskType.COLLECT_TOY, 0 },
		{ DailyTaskType.COMPLETED_TASK, 0 }
	};
	public Dictionary<string, bool> dailyTaskDone = new Dictionary<string, bool>();
	public Dictionary<string, Task> dailyTasksAssigned = new Dictionary<string, Task>();
	/// <summary>
	/// Left at DateTime.MinValue, which is earlier than any real time, so on a fresh profile the
	/// reset time has already passed.
	/// </summary>
	public DateTime timeToResetDailyTasks;
}
