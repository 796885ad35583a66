/*
 * Keeps the one in-memory PlayerData profile and stores it as AES-encrypted JSON in a per-device
 * file named after a GUID held in PlayerPrefs. Awake sets the file path, Start loads the file, and
 * InitializePlayer runs migrations, tutorial checks and daily-task setup before setting ready.
 * Most mutators change player fields and then call SavePlayer, which serializes on the Unity
 * thread and writes the file from a background coroutine. ReplacePlayerData compares cloud data
 * with the local file by LastSavedTime and keeps the online string while the user picks one. The
 * rest covers currencies, egg slots, toys, hats, machine resets, daily tasks and timers, raising
 * events on coin, gem, task, toy and tutorial changes.
 */
using Common.Cryptography;
using Entitas;
using LitJson;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerManager : Singleton<PlayerManager>
{
	/// <summary>
	/// Full path of the save file, set in Awake from persistentDataPath and the profile GUID; every
	/// read and write uses it, so Awake must have run before Start or any save.
	/// </summary>
	public string pathToPlayerJSON;

	/// <summary>
	/// Passphrase given to both AES.Encrypt and AES.Decrypt; save files written with one value will
	/// not decrypt with another.
	/// </summary>
	private string aesPass = "AES_PASSWORD_PLACEHOLDER";

	public PlayerData player;

	/// <summary>
	/// Set true only at the end of InitializePlayer, after the profile has been loaded, migrated
	/// and filled with defaults.
	/// </summary>
	public bool ready = false;

	/// <summary>
	/// Online save string kept by ReplacePlayerData while the conflict popup is open;
	/// ReplacePlayerDataByUser deserializes it when the user picks the cloud copy.
	/// </summary>
	private string dataRetained;

	/// <summary>
	/// Latest JSON text of the profile, written by PreparePlayerToSave, SavePlayer(string) and
	/// GetDataFromJsonFile and returned as bytes by GetByteArrayProgress.
	/// </summary>
	private string json;

	[SerializeField]
	private bool SaveEntitasThings;

	public bool SaveAllowed
	{
		get
		{
			return this.SaveEntitasThings;
		}
		set
		{
			this.SaveEntitasThings = value;
		}
	}

	private void Awake()
	{
		// An empty result means no profile yet, so a GUID is created once; later launches reuse it
		// and find the same save file.
		if (PlayerPrefs.GetString("playerProfile", string.Empty).Length == 0)
		{
			PlayerPrefs.SetString("playerProfile", Guid.NewGuid().ToString());
		}

		PlayerPrefs.Save();
		this.pathToPlayerJSON = Path.Combine(Application.persistentDataPath, PlayerPrefs.GetString("playerProfile"));
	}

	public void AllowToSave()
	{
		SaveEntitasThings = true;
	}

	private void Start()
	{
		// InitializePlayer returns early on a null profile, which would leave ready false.
		this.player = this.TryToDeserializePlayer();
		this.InitializePlayer();
	}

	private DateTime? debugTime;
	public void DebugAddSecondsToDebugTime(int seconds)
	{
		// Truncates the current time to whole seconds before adding the offset; at 10:15:30.7 with
		// 90 seconds the result is 10:17:00.
		debugTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second).AddSeconds(seconds);
	}

	public void InitializePlayer()
	{
		if (this.player == null)
		{
			return;
		}

		// Migrations run before the tutorial check, so the fields read below are already upgraded.
		this.player = MigrationManager.RunMigrations(this.player);

		// A profile that has not finished the tutorial is replaced by a fresh PlayerData, so
		// tutorial progress restarts; a finished one has its step pinned to DONE.
		if (IsTutorialDone() == false)
		{
			player = new PlayerData();
		} else
        {
			player.tutorialStep = (int)Tutorial.DONE;
		}

		// Rerolls the daily tasks if their reset time has passed.
		EnsureDailyTasks();

		// An empty slot list becomes three null entries (three empty egg slots), which GetAllSlots
		// and the index-based slot methods expect.
		if (this.player.elementsInSlot.Count == 0)
		{
			this.player.elementsInSlot = new List<PlayerSlotContains>() { null, null, null };
		}

		// A profile with no owned hats gets its current hat added as owned.
		if (player.ownedHats.Count == 0)
		{
			// Add default hat
			player.ownedHats.Add(player.currentHat);
		}
		ready = true;
	}

	public PlayerData GetPlayer()
	{
		return this.player;
	}

	public event PlayerManager.ChangeCoins OnChangeCoins;

	public event PlayerManager.ChangePremiumCurrency OnChangePremiumCurrency;

	public event PlayerManager.TutorialDoneEvent OnTutorialDone;

	public event PlayerManager.CompletedDailyTask OnCompletedDailyTask;

	public event PlayerManager.DailyTaskIncreased OnDailyTaskIncreased;

	public event PlayerManager.NewToyUnlockedInMachine OnNewToyUnlockedInMachine;

	public void SavePlayer()
	{
		// Returns at once; the file is written later by the coroutine.
		this.StartCoroutine(this._SavePlayer());
	}

	CielaSpike.Task task;
	/// <summary>
	/// Cancels a save still in progress, then runs __SavePlayer as a background coroutine and keeps
	/// its handle in task so the next call can cancel it.
	/// </summary>
	IEnumerator _SavePlayer()
	{
		if (task != null)
        {
			task.Cancel();
        }
		yield return CielaSpike.ThreadNinjaMonoBehaviourExtensions.StartCoroutineAsync(this, __SavePlayer(), out task);
	}


	IEnumerator __SavePlayer()
    {
		// Serialization may read scene objects, so it runs on the Unity main thread; JumpBack
		// moves back to the background thread for encryption and the file write.
		yield return CielaSpike.Ninja.JumpToUnity;
		PreparePlayerToSave();
		yield return CielaSpike.Ninja.JumpBack;
		SavePlayer(json);
	}

	void PreparePlayerToSave()
    {
		// A clock earlier than the last save time marks the profile as cheating and reports it
		// once; e.g. last save 12:00 and device time 11:50 gives a negative difference. IsCheating
		// stops repeat reports.
		DateTime currentTime = DateTime.Now;
		// Check cheat
		if ((currentTime - player.LastSavedTime).TotalSeconds < 0 && !player.IsCheating)
        {
			AnalyticsManager.Instance.CheatingPlayer();
			player.IsCheating = true;
		}
		player.LastSavedTime = currentTime;

		// Adds the time played reported by InitializationManager to the running total on each
		// save.
		player.playTimeInSeconds += InitializationManager.Instance.GetTimePlayed();

		if (SaveEntitasThings) SetItemsInTheMachine();

		// Snapshot of the whole profile that SavePlayer(string) writes next.
		json = JsonConvert.SerializeObject(player);
	}

	/// <summary>
	/// Encrypts the given JSON and overwrites the save file, then clears task so the next save has
	/// nothing to cancel; GetDataFromJsonFile also uses it to encrypt a plaintext file in place.
	/// </summary>
	public void SavePlayer(string json)
    {
		this.json = json;
		File.WriteAllText(pathToPlayerJSON, AES.Encrypt(json, aesPass, null, null));
		this.task = null;
    }

	/// <summary>
	/// Runs both steps on the calling thread, so the file is written before this returns.
	/// </summary>
	public void SavePlayerOnExit()
    {
        PreparePlayerToSave();
		SavePlayer(json);
	}

	public PlayerData TryToDeserializePlayer()
	{
         if(GooglePlayManager.Authenticated && GooglePlayManager.IsAvailable())
        {
        }

		// Gives the decrypted local profile, or a fresh PlayerData when there is no file.
		return GetDataFromJsonFile(); 
	}

	public void LoadFallback()
    {
		// Starts from a fresh profile and replaces it with the file's data when the file exists,
		// then reinitializes.
		this.player = new PlayerData();
		if (File.Exists(this.pathToPlayerJSON))
		{
			this.player = GetDataFromJsonFile();
		}
		InitializePlayer();
	}

	/// <summary>
	/// A missing file yields a fresh profile stamped with MigrationManager.migrationVersion; a file
	/// that deserializes to null also leaves the fresh default in result.
	/// </summary>
	PlayerData GetDataFromJsonFile()
    {
		PlayerData result = new PlayerData();
		JsonSerializer serializer = new JsonSerializer();
		if (File.Exists(pathToPlayerJSON))
		{
			// Migrating players from version 1
			string savedText = File.ReadAllText(pathToPlayerJSON);
			
			// Text starting with "{" is unencrypted JSON; it is rewritten encrypted, and the file
			// is read again below so decryption always gets the encrypted form.
			if (savedText.StartsWith("{"))
            {
				SavePlayer(savedText);
				Debug.Log("Migrated!");
            }
			string str = AES.Decrypt(File.ReadAllText(this.pathToPlayerJSON), this.aesPass, null, null);
			json = str;
			JsonTextReader reader = new JsonTextReader(new StringReader(str));
			PlayerData playerData = serializer.Deserialize<PlayerData>(reader);

			if (playerData != null)
			{
				result = playerData;
			}
		}
		else
		{
			result.migrationVersion = MigrationManager.migrationVersion;
		}
		return result;
	}

	private void TryToGetInfoFromGooglePlayServices()
    {
		GooglePlayManager.LoadFromCloud();
    }

    /// <summary>
    /// An empty string means no cloud data, so the local file or a fresh profile is used. Otherwise
    /// the cloud copy wins unless a local file has a later LastSavedTime; then the online string is
    /// kept, the popup is shown and nothing is saved or reinitialized. E.g. local 18:00 vs cloud
    /// 17:30 shows the popup; local 17:00 lets the cloud data overwrite it.
    /// </summary>
    public void ReplacePlayerData(string OnlineDataString)
    {
		JsonSerializer serializer = new JsonSerializer();
		if (OnlineDataString == string.Empty)
        {
			//Load local save
			player = new PlayerData();
			if (File.Exists(this.pathToPlayerJSON))
			{
				player = GetDataFromJsonFile();
			}
		}
        else
        {
			JsonTextReader readerOnline = new JsonTextReader(new StringReader(OnlineDataString));
			player = serializer.Deserialize<PlayerData>(readerOnline);

			//Check if there's other local save from other platform or build
			if (File.Exists(this.pathToPlayerJSON))
			{
				PlayerData playerLocal = GetDataFromJsonFile();
				Debug.Log(playerLocal.LastSavedTime + " " + player.LastSavedTime);
				if (playerLocal.LastSavedTime > player.LastSavedTime)
				{
					dataRetained = OnlineDataString;
					PopupConflictingDataController.Show();
					return;
				}
			}
            else
            {
				// Cloud data with no local file gets the current time as its save time.
				player.LastSavedTime = DateTime.Now;
            }			
		}

		//Save the new one
		SavePlayer();
		InitializePlayer();
	}

	/// <summary>
	/// Receives the user's conflict choice: false keeps the local file's data, true deletes the
	/// file and loads the retained cloud string with a new save time. Either way the chosen data is
	/// saved and reinitialized.
	/// </summary>
	public void ReplacePlayerDataByUser(bool replaceLocal)
    {
		player = GetDataFromJsonFile();
		if (replaceLocal)
        {
			//Replace Local
			File.Delete(pathToPlayerJSON);
			JsonSerializer serializer = new JsonSerializer();
			JsonTextReader readerOnline = new JsonTextReader(new StringReader(dataRetained));
			player = serializer.Deserialize<PlayerData>(readerOnline);
			player.LastSavedTime = DateTime.Now;
		}

		//Replace Cloud
		SavePlayer();
		InitializePlayer();
	}

    /// <summary>
    /// Scans only unlocked slots (indices below freeSlotsAmount) and returns the first empty one as
    /// a one-based name; with freeSlotsAmount 2 and slot 0 filled it returns "Slot2", and null when
    /// all unlocked slots are full.
    /// </summary>
    public string GetFreeSlot()
	{
		for (int i = 0; i < this.GetFreeSlotsAmount(); i++)
		{
			if (this.player.elementsInSlot[i] == null)
			{
				return "Slot" + (i + 1);
			}
		}
		return null;
	}

	public int GetPlayerSlots()
	{
		return this.player.slotsAmount;
	}

	public int GetFreeSlotsAmount()
	{
		return this.player.freeSlotsAmount;
	}

	/// <summary>
	/// Unlocks one more slot until freeSlotsAmount reaches slotsAmount; does not save.
	/// </summary>
	public bool UnlockSlot()
	{
		if (this.player.freeSlotsAmount >= this.player.slotsAmount)
		{
			return false;
		}
		this.player.freeSlotsAmount++;
		return true;
	}

	/// <summary>
	/// Replaces whatever the slot at index holds and saves; index must be within elementsInSlot.
	/// </summary>
	public void GrantEgg(string elementId, int index, int time)
	{
		PlayerSlotContains playerSlotContains = new PlayerSlotContains();
		playerSlotContains.element = elementId;
		playerSlotContains.index = index;
		this.player.elementsInSlot[index] = playerSlotContains;
		this.SavePlayer();
	}

	/// <summary>
	/// An empty slot logs an error instead of throwing; with saving false the change stays in
	/// memory until a later save.
	/// </summary>
	public void SetTimerForEggAtIndex(int index, DateTime time, bool saving = true)
	{
		if (this.player.elementsInSlot[index] != null)
		{
			this.player.elementsInSlot[index].time = time;
			if (saving) this.SavePlayer();
		}
		else
		{
			Debug.LogError("No egg at index " + index);
		}
	}

	public List<string> GetOwnedHats()
	{
		return this.player.ownedHats;
	}

	public bool HasHat(string hatId)
	{
		return this.player.ownedHats.IndexOf(hatId) != -1;
	}

	/// <summary>
	/// Duplicate grants are logged and ignored, so ownedHats holds each id once.
	/// </summary>
	public void GrantHat(string hatId)
	{
		if (HasHat(hatId))
		{
			Debug.LogError($"Player already owns the hat {hatId}. Aborting grant of hat.");
			return;
		}
		player.ownedHats.Add(hatId);
		this.SavePlayer();
	}

	public bool HasItem(string itemId)
	{
		if (this.player.collectedToys.IndexOf(itemId) != -1)
        {
			return true;
        } else
        {
			return false;
        }
	}

	/// <summary>
	/// Ignores toys already collected. Otherwise notifies listeners with the current machine,
	/// checks the toy-count achievement, starts a free-coin timer for toys that give coins, and
	/// reports the new count to the leaderboard named in config; GetToy must find the id.
	/// </summary>
	public void GrantItem(string itemId)
	{
		if (HasItem(itemId))
		{
			Debug.Log("Weird things happens every time");
			return;
		}
		this.player.collectedToys.Add(itemId);
		if (this.OnNewToyUnlockedInMachine != null)
		{
			this.OnNewToyUnlockedInMachine(player.currentMachine);
		}
		AchievementsManager.Instance.TryToGrantAchievement(AchievementType.TOY_COLLECTED, this.player.collectedToys.Count);
		Toy toy = ToyManager.Instance.GetToy(itemId);
		if (toy.freeCoins > 0)
		{
			DateTime timeToGet = DateTime.Now.AddSeconds(toy.timeToGetFreeCoins);
			this.player.timeToGetCoinsPerToy.Add(itemId, timeToGet);
		}
		var leaderboard = Config.Create(DAO.SearchInsideCategoryByField("Parameters", "Config", "key", "toy_leaderboard"));
		GooglePlayManager.ReportScore(player.collectedToys.Count, leaderboard.value);
	}

	public bool HasReceivedAnyAchievement()
	{
		return player.hasReceivedAnyAchievement;
	}

	public void SetAchievementReceivedFlag(bool received = true)
	{
		player.hasReceivedAnyAchievement = received;
	}

	public void SetMachineUnlockedNotificationSeen(string machineId)
	{
		if (!IsMachineUnlockedNotificationSeen(machineId))
		{
			player.machineUnlockedSeenNotifications.Add(machineId);
		}
	}

	public bool IsMachineUnlockedNotificationSeen(string machineId)
	{
		return player.machineUnlockedSeenNotifications.IndexOf(machineId) != -1;
	}

	/// <summary>
	/// Pays the toy's coins and restarts its timer from now without checking whether it had
	/// expired; ToyHasFreeCoins does that check.
	/// </summary>
	public void GetFreeCoinsPerToy(Toy toy)
	{
		this.GrantCoins(toy.freeCoins);
		player.timeToGetCoinsPerToy[toy.id] = DateTime.Now.AddSeconds(toy.timeToGetFreeCoins);
	}

	/// <summary>
	/// Picks the earliest timer still in the future, skipping expired ones; timers at now+30s,
	/// now-10s and now+5m give now+30s. With none ahead it returns DateTime.MaxValue.
	/// </summary>
	public DateTime GetNextTimerWithFreeCoins()
    {
		DateTime currentTime = DateTime.Now;

		double smallestSeconds = double.MaxValue;
		string SmallestToyId = string.Empty;
		foreach (var item in player.timeToGetCoinsPerToy)
        {
			var toyTime = item.Value;
			var seconds = (toyTime - currentTime).TotalSeconds;
			if (seconds > 0 && seconds < smallestSeconds)
            {
				smallestSeconds = seconds;
				SmallestToyId = item.Key;
            }
        }
		if (SmallestToyId == string.Empty)
        {
			return DateTime.MaxValue;
        }
		return player.timeToGetCoinsPerToy[SmallestToyId];
    }

	/// <summary>
	/// True only for toys that give coins and whose timer exists and has reached now.
	/// </summary>
	public bool ToyHasFreeCoins(Toy toy)
	{
		if (toy.freeCoins <= 0)
		{
			return false;
		}
		if (player.timeToGetCoinsPerToy.ContainsKey(toy.id))
		{ 
			return (player.timeToGetCoinsPerToy[toy.id] - DateTime.Now).TotalSeconds <= 0;
		} else
        {
			return false;
        }
	}

	/// <summary>
	/// An index past the end gives null like an empty slot; a negative index throws.
	/// </summary>
	public PlayerSlotContains GetSlotContent(int index)
	{
		if (this.player.elementsInSlot.Count > index)
		{
			return this.player.elementsInSlot[index];
		}
		return null;
	}

	public List<PlayerSlotContains> GetAllSlots()
	{
		// Returns a copy of the first three slots; GetRange throws if the list has fewer than
		// three entries.
		return this.player.elementsInSlot.GetRange(0, 3);
	}

	private string currentMachineToDisplay = null;
	/// <summary>
	/// One-shot override: a machine set through SetCurrentMachineToDisplay is returned once and
	/// cleared, then calls fall back to the current machine.
	/// </summary>
	public string GetCurrentMachineToDisplay()
	{
		if (string.IsNullOrEmpty(currentMachineToDisplay))
		{
			currentMachineToDisplay = GetCurrentMachine();
		}
		string result = currentMachineToDisplay;
		currentMachineToDisplay = null;
		return result;
	}

	public void SetCurrentMachineToDisplay(string machineId)
	{
		currentMachineToDisplay = machineId;
	}

	public string GetCurrentMachine()
	{
		return this.player.currentMachine;
	}

	/// <summary>
	/// A machine with no recorded last reset gets its reset counter raised and reset time stamped
	/// now, with a save, before it becomes current.
	/// </summary>
	public void SetCurrentMachine(string machineId)
	{
		if (!HasTimeOfLastReset(machineId))
        {
			AddMachineResets(true, machineId);
        }

		this.player.currentMachine = machineId;
	}

	public string GetCurrentHatId()
	{
		return player.currentHat;
	}

	public Hat GetCurrentHatDefinition()
	{
		return Singleton<HatManager>.Instance.GetHat(player.currentHat);
	}

	/// <summary>
	/// Returns false and skips the save when the hat is already current; ownership is not checked.
	/// </summary>
	public bool SetCurrentHat(string hatId)
	{
		if (player.currentHat == hatId)
        {
			return false;
        }
		player.currentHat = hatId;
		SavePlayer();
		return true;
	}

	/// <summary>
	/// After the tutorial, a machine with no stored items gets an empty entry, a spawn-content
	/// entity is created, and null is returned instead of a list. During the tutorial a missing
	/// entry is seeded with the profile's itemsInTheMachine list. Stored items are then rebuilt
	/// into Unity vectors and quaternions.
	/// </summary>
	public List<ItemData> GetItemsInTheMachine()
	{
		if (IsTutorialDone() && player.itemsInTheMachineByMachine.ContainsKey(player.currentMachine) == false)
        {
			player.itemsInTheMachineByMachine.Add(player.currentMachine, new List<ItemPlayerData>());
			Entitas.Contexts.sharedInstance.game.CreateEntity().IsSpawnContent(true);
			return null;
		} else if (IsTutorialDone() == false && player.itemsInTheMachineByMachine.ContainsKey(player.currentMachine) == false)
        {
			player.itemsInTheMachineByMachine.Add(player.currentMachine, player.itemsInTheMachine);
		}

		List<ItemPlayerData> items = player.itemsInTheMachineByMachine[player.currentMachine];
		List<ItemData> mappedItems = new List<ItemData>();

		foreach (ItemPlayerData item in items)
		{
			ItemData mappedItem = new ItemData();

			mappedItem.dataId = item.dataId;
			mappedItem.itemType = item.itemType;
			mappedItem.position = new Vector3();
			mappedItem.rotation = new Quaternion();
			mappedItem.position.x = item.positionX;
			mappedItem.position.y = item.positionY;
			mappedItem.position.z = item.positionZ;
			mappedItem.rotation.w = item.quaternionW;
			mappedItem.rotation.x = item.quaternionX;
			mappedItem.rotation.y = item.quaternionY;
			mappedItem.rotation.z = item.quaternionZ;
			mappedItems.Add(mappedItem);
		}

		return mappedItems;
	}

	/// <summary>
	/// Only saves items while MainScene is active; live items from ItemsHelper are flattened to
	/// plain floats, the form GetItemsInTheMachine reads back.
	/// </summary>
	public void SetItemsInTheMachine()
	{
		var currentScene = SceneManager.GetActiveScene().name;
		if (currentScene != "MainScene")
		{
			// not saving items outside the main scene! 
			return;
		}

		List<ItemPlayerData> mappedItems = new List<ItemPlayerData>();
		List<ItemData> items = ItemsHelper.GetItems();

		foreach (ItemData item in items)
		{
			ItemPlayerData mappedItem = new ItemPlayerData();

			mappedItem.dataId = item.dataId;
			mappedItem.itemType = item.itemType;
			mappedItem.positionX = item.position.x;
			mappedItem.positionY = item.position.y;
			mappedItem.positionZ = item.position.z;
			mappedItem.quaternionW = item.rotation.w;
			mappedItem.quaternionX = item.rotation.x;
			mappedItem.quaternionY = item.rotation.y;
			mappedItem.quaternionZ = item.rotation.z;
			mappedItems.Add(mappedItem);
		}

		// Adds an entry for the current machine when it has none, otherwise replaces the stored
		// list.
		if (player.itemsInTheMachineByMachine == null || player.itemsInTheMachineByMachine.Count == 0 || player.itemsInTheMachineByMachine.ContainsKey(player.currentMachine) == false)
        {
			player.itemsInTheMachineByMachine.Add(player.currentMachine, mappedItems);
		} else
        {
			player.itemsInTheMachineByMachine[player.currentMachine] = mappedItems;
		}
	}

	public void FreeSlot(int index)
	{
		this.player.elementsInSlot[index] = null;
		this.SavePlayer();
	}

	public List<string> GetCollectedToys()
	{
		return this.player.collectedToys;
	}

	/// <summary>
	/// Keeps the machine's toy order and includes only ids the player has collected.
	/// </summary>
	public List<string> GetCollectedToys(string machine)
	{
		List<Toy> toys = Toy.GetAllToysPerMachine(machine);
		List<string> collected = new List<string>();
		foreach (Toy toy in toys)
		{
			if (this.player.collectedToys.IndexOf(toy.id) != -1)
			{
				collected.Add(toy.id);
			}
		}
		return collected;
	}

	/// <summary>
	/// Remaining seconds divided by the full duration: 30 seconds left of 120 gives 0.25. It turns
	/// negative once the timer passes, a time of zero gives an infinite or NaN result, and an empty
	/// slot gives -1.
	/// </summary>
	public float PercentageTimeLeft(int index, int time)
	{
		if (this.player.elementsInSlot[index] == null)
		{
			return -1f;
		}
		return (float)(this.player.elementsInSlot[index].time - DateTime.Now).TotalSeconds / time;
	}

	/// <summary>
	/// Negative amounts spend; there is no floor here, so SpendCoins does the balance check.
	/// Listeners get the new total, the old total and whether it was a gain, then the profile is
	/// saved.
	/// </summary>
	private void GrantCoins(int amount)
	{
		
		int oldAmount = this.player.coins;
		this.player.coins += amount;
		
		if (this.OnChangeCoins != null)
        {
			this.OnChangeCoins(player.coins, oldAmount, amount > 0);
        }
		this.SavePlayer();
	}

	private void GrantGems(int amount)
	{
		int oldAmount = this.player.premiumCurrency;
		this.player.premiumCurrency += amount;
		if (this.OnChangePremiumCurrency != null)
		{
			this.OnChangePremiumCurrency(player.premiumCurrency, oldAmount);
		}
		this.SavePlayer();
	}

	/// <summary>
	/// Rejects zero, negative and over-balance amounts; with 100 coins, spending 100 succeeds and
	/// leaves 0.
	/// </summary>
	public bool SpendCoins(int amount)
	{
		if (this.player.coins >= amount && amount > 0)
		{
			this.GrantCoins(-amount);
			return true;
		}
		return false;
	}

	public bool SpendGems(int amount)
	{
		if (this.player.premiumCurrency >= amount && amount > 0)
		{
			this.GrantGems(-amount);
			return true;
		}
		return false;
	}

	public int GetCoins()
	{
		return this.player.coins;
	}

	public int GetPremiumCurrency()
	{
		return this.player.premiumCurrency;
	}

	/// <summary>
	/// COIN and GEM are credited directly; any other givenType is passed to RewardManager as a
	/// reward id, and the limited-sale reward also sets the flag that makes
	/// CalculateTimeLimitedOffer return null.
	/// </summary>
	public void GiveStoreItemToPlayer(Store item)
	{
		if (item.givenType == Currencies.COIN.ToString())
		{
			this.GrantCoins(item.givenAmount);
		}
		else if (item.givenType == Currencies.GEM.ToString())
		{
			this.GrantGems(item.givenAmount);
		}
		else
        {
			RewardManager.Instance.RewardPlayer(item.givenType);
			if (item.givenType == "REWARD_LIMITED_SALE")
			{
				player.didBuyOrMissLimitedOffer = true;
				SavePlayer();
			}
		}
	}

	/// <summary>
	/// Only gem prices are checked; any other charge type returns false.
	/// </summary>
	public bool HasCurrency(Store item)
	{
		if (item.chargesType == Currencies.GEM.ToString())
		{
			return item.chargesAmount <= this.GetPremiumCurrency();
		}
		return false;
	}

    /// <summary>
    /// Swaps gems for coins; each grant saves on its own as well.
    /// </summary>
    public bool BuyCoins(Store item)
    {
        if (HasCurrency(item))
        {
			GrantGems(-item.chargesAmount);
			GrantCoins(item.givenAmount);
			SavePlayer();
            return true;
        }
		return false;
    }

	public int GetSpawnedAdsAmount()
    {
		return player.spawnedAdsAmount;
    }

	public void AddSpawnedAdsAmount()
    {
		player.spawnedAdsAmount++;
	}

	/// <summary>
	/// Walks the ResetContentTime rows, keeping secondsForReset from the last row whose
	/// amountOfResets is at or below this machine's reset count and stopping at the first larger
	/// one. Rows (0,60), (3,300), (10,900) with 4 resets give 300. No matching row gives null; a
	/// past reset yields its end time, or null once it has elapsed, and no reset yields now plus
	/// the wait.
	/// </summary>
	public DateTime? CalculateNextMachineReset()
    {
		var machineResets = GetCurrentMachineResets();
		var resetTimes = DAO.GetAllFromCategoryName("Areas", "ResetContentTime");

		int seconds = -1;
		foreach (JsonData item in resetTimes)
        {
			var amountOfResets = int.Parse(item["amountOfResets"].ToString());
			if (machineResets >= amountOfResets)
            {
				seconds = int.Parse(item["secondsForReset"].ToString());
			} else {
				break;
            }
		}

		if (seconds != -1)
        {
			if (HasTimeOfLastReset())
			{
				var lastReset = PlayerManager.Instance.GetTimeOfLastReset();
				if (lastReset.AddSeconds(seconds) <= DateTime.Now)
				{
					return null;
				}

				double secondsPassed = (DateTime.Now - lastReset).TotalSeconds;
				return DateTime.Now.AddSeconds(seconds - secondsPassed);
			}
			else
			{
				return DateTime.Now.AddSeconds(seconds);
			}
		}
		return null;
    }

	/// <summary>
	/// Copies the profile's currentMachineResets value into the per-machine dictionary for a
	/// machine with no entry, so the lookups below never miss; a null or empty id means the current
	/// machine.
	/// </summary>
	private void CheckCurrentMachineResets(string machineId = null)
    {
		if (string.IsNullOrEmpty(machineId))
		{
			machineId = GetCurrentMachine();
		}

		if (!player.currentMachineResetsByMachine.ContainsKey(machineId))
        {
			player.currentMachineResetsByMachine.Add(machineId, player.currentMachineResets);
		}
	}

	/// <summary>
	/// Same lazy fill for the per-machine reset time, seeded from timeOfLastReset.
	/// </summary>
	private void CheckTimeOfLastReset(string machineId = null)
	{
		if (string.IsNullOrEmpty(machineId))
		{
			machineId = GetCurrentMachine();
		}

		if (!player.timeOfLastResetByMachine.ContainsKey(machineId))
		{
			player.timeOfLastResetByMachine.Add(machineId, player.timeOfLastReset);
		}
	}

	public int GetCurrentMachineResets(string machineId = null)
	{
		CheckCurrentMachineResets(machineId);
		if (string.IsNullOrEmpty(machineId))
		{
			machineId = GetCurrentMachine();
		}
		return player.currentMachineResetsByMachine[machineId];
	}

	/// <summary>
	/// Raises the counter and stamps the reset time as now, creating missing entries first; saves
	/// unless told not to.
	/// </summary>
	public void AddMachineResets(bool savePlayerImmediately = true, string machineId = null)
	{
		CheckCurrentMachineResets(machineId);
		if (string.IsNullOrEmpty(machineId))
		{
			machineId = GetCurrentMachine();
		}
		player.currentMachineResetsByMachine[machineId]++;

		CheckTimeOfLastReset(machineId);
		player.timeOfLastResetByMachine[machineId] = DateTime.Now;

		if (savePlayerImmediately)
        {
			SavePlayer();
		}
    }

	/// <summary>
	/// DateTime.MinValue counts as never reset; the check also creates the machine's entry.
	/// </summary>
	public bool HasTimeOfLastReset(string machineId = null)
	{
		CheckTimeOfLastReset(machineId);
		return GetTimeOfLastReset(machineId) != DateTime.MinValue;
	}

	public DateTime GetTimeOfLastReset(string machineId = null)
	{
		CheckTimeOfLastReset(machineId);
		if (string.IsNullOrEmpty(machineId))
		{
			machineId = GetCurrentMachine();
		}
		return player.timeOfLastResetByMachine[machineId];
	}

	public bool GiveCoins(int amount)
    {
        if (amount > 0)
        {
			GrantCoins(amount);
			return true;
        }
        return false;
    }
	
	public bool GiveGems(int amount)
	{
		if (amount > 0)
		{
			GrantGems(amount);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only COIN and GEM are checked; any other currency id returns true.
	/// </summary>
	public bool HasEnoughCurrency(string currencyId, int amount)
	{
		switch (currencyId)
		{
			case "COIN":
				return GetCoins() >= amount;
			case "GEM":
				return GetPremiumCurrency() >= amount;
			default:
				return true;
		}
	}

	/// <summary>
	/// Does not check the balance, so it is paired with HasEnoughCurrency; unknown ids log an error
	/// and charge nothing.
	/// </summary>
	public void ChargeCurrency(string currencyId, int amount)
	{
		switch (currencyId)
		{
			case "COIN":
				GrantCoins(-amount);
				break;
			case "GEM":
				GrantGems(-amount);
				break;
			default:
				Debug.LogError($"Currency {currencyId} not know, not doing anything :) !");
				break;
		}
	}

	public void IncrementEggsOpened()
	{
		this.player.eggsOpenedAllTime++;
	}

	public int GetAllEggsOpened()
	{
		return this.player.eggsOpenedAllTime;
	}

	/// <summary>
	/// Also repairs a profile whose done flag is set but whose step lags, so the flag and the step
	/// agree.
	/// </summary>
	public bool IsTutorialDone()
    {
		if (player.tutorialDone == true && player.tutorialStep < (int)Tutorial.DONE)
        {
			player.tutorialStep = (int)Tutorial.DONE;
        }
		return player.tutorialStep == (int)Tutorial.DONE || player.tutorialDone;
	}

	/// <summary>
	/// Ready when the machine has no items and the free reset is not yet redeemed; the first time
	/// this holds with none banked, one free reset is granted.
	/// </summary>
	public bool IsTutorialReadyForMachineCleaned()
    {
		var items = ItemsHelper.GetItems();
		bool isReady = items != null && items.Count == 0 && player.freeResetRedeemed == false;
		if (isReady && GetFreeResetsAmount() == 0)
        {
			PlayerManager.Instance.GrantFreeReset(1);
        }
		return isReady;
    }

    public void GrantFreeReset(int amount = 1)
    {
		player.freeResetsEarned += amount;
    }

	public int GetFreeResetsAmount()
    {
		return player.freeResetsEarned;
    }

	public void AdvanceTutorialStep()
    {
		player.tutorialStep++;
    }

	/// <summary>
	/// Redeeming uses up one earned free reset.
	/// </summary>
	public void SetFreeResetRedeemed(bool redeemed)
    {
		if (redeemed)
        {
			player.freeResetsEarned--;
        }
		player.freeResetRedeemed = redeemed;
    }

	public void SetTutorialStep(int step)
    {
		player.tutorialStep = step;
    }

	public int GetTutorialStep()
    {
		return player.tutorialStep;
	}

	public void TutorialDone()
	{
		player.tutorialDone = true;
		player.tutorialStep = (int)Tutorial.DONE;
		if (this.OnTutorialDone != null)
		{
			this.OnTutorialDone.Invoke();
		}
	}

	/// <summary>
	/// Prompts every N collected toys, N read from config: with N 5, at 5, 10, 15 toys; a count of
	/// zero also gives true.
	/// </summary>
	public bool ShowRateUs()
    {
		if (player.ratedUs)
        {
			return false;
        }
		var configRateUs = Config.Create(DAO.SearchInsideCategoryByField("Parameters", "Config", "key", "spam_rate_us_message"));
		var pendingToysAmountToRate = int.Parse(configRateUs.value);
		return GetCollectedToys().Count % pendingToysAmountToRate == 0;
    }

	public void MarkProfileThatRatedUs()
    {
		player.ratedUs = true;
		PlayerManager.Instance.SavePlayer();
	}

	public List<string> GetUsedPasscodes()
	{
		return player.passcodesEarned;
	}

	public void AddUsedPasscode(string passcode)
    {
		player.passcodesEarned.Add(passcode);
	}

	public void SetPlayTime(double seconds)
    {
		player.playTimeInSeconds += seconds;
	}

	public TimeSpan GetPlayTime()
	{
		return TimeSpan.FromSeconds(player.playTimeInSeconds);
	}

	public byte[] GetByteArrayProgress()
    {
		return Jalvinix.Common.Utils.GetBytes(json);
	}

	/// <summary>
	/// Counters go back to a new profile's defaults, claim records are cleared and four random
	/// tasks are assigned.
	/// </summary>
	public void ResetDailyTasks()
	{
		player.dailyTasks = new PlayerData().dailyTasks;
		player.dailyTaskDone.Clear();
		player.dailyTasksAssigned.Clear();
		player.dailyTasksAssigned = DailyTaskManager.Instance.GetRandomDailyTasks(4);
	}

	private List<Task> GetTaskByType(string type)
	{
		List<Task> tasks = new List<Task>();
		foreach (var item in player.dailyTasksAssigned)
		{
			if (type == item.Value.taskType)
			{
				tasks.Add(item.Value);
			}
		}
		return tasks;
	}

	private Task GetTaskById(string id)
	{
		return player.dailyTasksAssigned[id];
	}

	/// <summary>
	/// Progress counts only after the tutorial and three all-time grab attempts for GRAB_EGG, or
	/// three eggs opened for other types.
	/// </summary>
	bool IsTutorialFinishedHackyCheck(string taskType)
    {
		if (taskType == DailyTaskType.GRAB_EGG)
        {
			return IsTutorialDone() && this.player.grabAttemptsAllTime >= 3;
		}
		return IsTutorialDone() && this.player.eggsOpenedAllTime >= 3;
	}
	
	/// <summary>
	/// Grab attempts are counted before the gate, so the first grabs can open it. dailyTasks holds
	/// progress per type, -1 once done; with taskAmount 5, progress 4 plus 1 completes the task.
	/// Completion marks it unclaimed (false) in dailyTaskDone, notifies listeners and adds one
	/// COMPLETED_TASK step; that type does not recurse into itself.
	/// </summary>
	public void IncreaseDailyTaskWithType(string taskType, int increase = 1)
	{
		if (taskType == DailyTaskType.GRAB_EGG)
        {
			this.player.grabAttemptsAllTime += increase;
		}

		if (!IsTutorialFinishedHackyCheck(taskType))
        {
			return;
        }

		List<Task> tasks = GetTaskByType(taskType);
		if (player.dailyTasks.ContainsKey(taskType) && player.dailyTasks[taskType] != -1 && tasks.Count > 0)
		{
			bool didCompletedTask = false;
			player.dailyTasks[taskType] += increase;
			foreach (Task item in tasks)
			{
				if (player.dailyTasksAssigned.ContainsKey(item.id) && CheckDailyTask(taskType, player.dailyTasksAssigned[item.id]))
				{
					player.dailyTasks[taskType] = -1;
					player.dailyTaskDone[player.dailyTasksAssigned[item.id].id] = false;
					if (this.OnCompletedDailyTask != null)
					{
						this.OnCompletedDailyTask(item.id);
						didCompletedTask = true;
					}
					if (taskType != DailyTaskType.COMPLETED_TASK)
                    {
						this.IncreaseDailyTaskWithType(DailyTaskType.COMPLETED_TASK);
					}
				}

				// didCompletedTask is set only when a completion listener ran; after that, later
				// tasks in this loop get no increase event.
				if (!didCompletedTask)
                {
					if (this.OnDailyTaskIncreased != null)
					{
						this.OnDailyTaskIncreased(item.id);
					}
				}
			}
		}
		return;
	}

	/// <summary>
	/// In dailyTaskDone, false means completed but unclaimed and true means claimed; this returns
	/// true only for the first.
	/// </summary>
	public bool IsTaskComplete(string key)
	{
		if (player.dailyTaskDone.ContainsKey(key))
		{
			return !player.dailyTaskDone[key];
		}
		return false;
	}

	public void MarkTaskAsClaimed(string key)
	{
		if (player.dailyTaskDone.ContainsKey(key))
		{
			player.dailyTaskDone[key] = true;
			SavePlayer();
		}
	}

	/// <summary>
	/// Counts entries claimed or not; three are needed.
	/// </summary>
	public bool IsAbleToClaimRewardForAllTasks()
	{
		return player.dailyTaskDone.Count >= 3;
	}

	public bool IsTaskClaimed(string key)
	{
		if (player.dailyTaskDone.ContainsKey(key))
		{
			return player.dailyTaskDone[key];
		}
		return false;
	}

	/// <summary>
	/// Progress of -1 means the task already completed, so it is not reported again.
	/// </summary>
	public bool CheckDailyTask(string task, Task taskConfig)
	{
		if(player.dailyTasks.ContainsKey(task))
		{
			if (player.dailyTasks[task] == -1)
			{
				return false;
			}
			return player.dailyTasks[task] >= taskConfig.taskAmount;
		}
		return false;
	}

	public Task GetTaskFromAssigned(string taskId)
	{
		if (player.dailyTasksAssigned.ContainsKey(taskId))
		{
			return player.dailyTasksAssigned[taskId];
		}
		return null;
	}

	/// <summary>
	/// Returns the last COMPLETED_TASK entry in enumeration order, or null.
	/// </summary>
	public Task ReturnCompletedAllTask()
	{
		Task task = null;
		foreach (var item in player.dailyTasksAssigned)
		{
			if (item.Value.taskType == DailyTaskType.COMPLETED_TASK)
			{
				task = item.Value;
			}
		}
		return task;
	}

	public Dictionary<string, Task> GetDailyTasksAssigned()
	{
		return player.dailyTasksAssigned;
	}

	public Dictionary<string, int> GetDailyTasks()
	{
		return player.dailyTasks;
	}

	/// <summary>
	/// When the reset time has passed or force is set, the next reset becomes the coming local
	/// midnight (23:10 on one day gives 00:00 of the next) and tasks are rerolled; a default date
	/// always counts as passed.
	/// </summary>
	public void EnsureDailyTasks(bool force = false)
	{
		if ((player.timeToResetDailyTasks - DateTime.Now).TotalSeconds < 0 || force)
		{
			DateTime nextDayDate = DateTime.Now.AddDays(1);
			player.timeToResetDailyTasks = new DateTime(nextDayDate.Year, nextDayDate.Month, nextDayDate.Day, 0, 0, 0);
			ResetDailyTasks();
		}
	}

	public DateTime GetTimeToResetDailyTask()
	{
		return player.timeToResetDailyTasks;
	}

	/// <summary>
	/// The offer ends at midnight on the day two days after StartedPlaying, and is returned only
	/// while that is ahead and between one and two days after the start. Start Monday 10:00 gives
	/// Wednesday 00:00, 38 hours, so it is shown; start Monday 00:00 gives exactly 48 hours, so
	/// null.
	/// </summary>
	public DateTime? CalculateTimeLimitedOffer()
	{
		if (player.didBuyOrMissLimitedOffer)
        {
			return null;
        }

		var days = 2;
		var seconds = days * 24 * 60 * 60;
		var valueToAdd = player.StartedPlaying.AddSeconds(seconds);

		DateTime endOfTimer = new DateTime(valueToAdd.Year, valueToAdd.Month, valueToAdd.Day, 0, 0, 0);
		if ((endOfTimer - DateTime.Now).TotalSeconds < 0)
		{
			return null;
		}
		else
		{
			var startTime = player.StartedPlaying;
			var spentTime = endOfTimer - startTime;
			if (spentTime.TotalSeconds > 24 * 60 * 60 && spentTime.TotalSeconds < days * 24 * 60 * 60)
            {
				return endOfTimer;
            }
        }
		return null;
	}

    public void GooglePlayStatus(int status)
    {
		player.GooglePlayStatus = status;
		SavePlayer();
    }

	public int GetGooglePlayStatus()
    {
		return player.GooglePlayStatus;
    }

    public void DebugAddExperience(int amount)
	{
	}

	public void DebugUnlockCharacter(string characterId)
	{
	}

	public void DebugUnlockDungeon(string dungeonId)
	{
	}

	public void DebugAddPowerToDungeon(string dungeonId)
	{
	}

	public void DebugAddPremiumCurrency(int amount = 10)
	{
	}

	public void DebugAddCoins(int amount = 1000)
	{
	}

	/// <summary>
	/// GrantCoins passes true for a positive change and false for a spend.
	/// </summary>
	public delegate void ChangeCoins(int newTotalAmount, int oldAmount, bool isGranting = true);

	public delegate void ChangePremiumCurrency(int newAmount, int oldAmount);

	public delegate void CompletedDailyTask(string dailyTasksCompleted);

	public delegate void DailyTaskIncreased(string taskId);

	public delegate void NewToyUnlockedInMachine(string machineId);

	public delegate void TutorialDoneEvent();
}
