/*
 * Checks the state the game reaches at start: initialization and player managers ready, MACHINE_01
 * current, three machines, 24 toys in MACHINE_01, four daily tasks assigned, the coin popup and
 * GameController present, and no engine exceptions logged.
 */
using UnityEngine;
using Xunit;

[Collection("Game")]
public class StartTests
{
	[Fact]
	public void MainSceneStartsTheGameAndItsManagersAnswer()
	{
		Assert.True(InitializationManager.Instance.IsReady());
		Assert.True(PlayerManager.Instance.ready);
		Assert.Equal("MACHINE_01", PlayerManager.Instance.GetCurrentMachine());
		Assert.Equal(3, MachineManager.Instance.GetAllMachines().Count);
		Assert.Equal(24, ToyManager.Instance.GetAllToys("MACHINE_01").Count);
		Assert.Equal(4, PlayerManager.Instance.GetDailyTasksAssigned().Count);
		Assert.NotNull(PopupManager.Instance.GetPopup("PopupGetCoin"));
		Assert.NotNull(GameObject.Find("/GameController"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
