using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does the engine's part (scenes, frame loop), lets the game become ready, prints what
/// it holds, then quits so the player is saved. The data folder is the first argument, or
/// CLAW_DATA_DIR, or a "data" folder beside the program.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string dataFolder = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("CLAW_DATA_DIR");
		if (string.IsNullOrEmpty(dataFolder)) {
			dataFolder = Path.Combine(AppContext.BaseDirectory, "data");
		}
		Directory.CreateDirectory(dataFolder);
		Application.persistentDataPath = dataFolder;

		GameScenes.Register();
		EngineHost.LoadScene("MainScene");
		if (!EngineHost.RunUntil(() => InitializationManager.Instance.IsReady())) {
			Console.Error.WriteLine("The game did not become ready.");
			return 1;
		}
		EngineHost.RunFrames(60);

		PlayerManager playerManager = PlayerManager.Instance;
		Console.WriteLine("Data folder: " + dataFolder);
		Console.WriteLine("Profile: " + playerManager.pathToPlayerJSON + (File.Exists(playerManager.pathToPlayerJSON) ? " (saved before)" : " (new)"));
		Console.WriteLine("Coins: " + playerManager.GetCoins() + ", gems: " + playerManager.GetPremiumCurrency());
		Console.WriteLine("Current machine: " + playerManager.GetCurrentMachine() + ", play time: " + playerManager.GetPlayTime());
		foreach (Machine machine in MachineManager.Instance.GetAllMachines()) {
			Console.WriteLine("Machine " + machine.id + " \"" + LocalizationManager.Instance.GetLocalizationText(machine.machineName) + "\": "
				+ ToyManager.Instance.GetAllToys(machine.id).Count + " toys, needs " + machine.toysToUnlockAmount
				+ (MachineManager.Instance.IsMachinePlayable(machine.id) ? ", playable" : ", locked"));
		}
		Console.WriteLine("Daily tasks: " + string.Join(", ", playerManager.GetDailyTasksAssigned().Keys));

		EngineHost.RunFrames(60);
		EngineHost.SendApplicationQuit();
		Console.WriteLine("Saved: " + File.Exists(playerManager.pathToPlayerJSON));
		return 0;
	}
}
