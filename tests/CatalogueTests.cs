/*
 * Checks the game's catalogue lookups against its data rows: machine content and weights, egg
 * times, the machine that collected toys reach, tasks by group, pinatas, and how single JSON rows
 * become objects. All tests share the one game GameFixture started and run one at a time. Any test
 * that changes the current machine or leaves popups open puts them back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Xunit;

[Collection("Game")]
public class CatalogueTests
{
	/// <summary>
	/// Parses a JSON literal into the LitJson row that the Create methods read.
	/// </summary>
	static JsonData Row(string json)
	{
		return JsonMapper.ToObject(json);
	}

	[Fact]
	public void CatalogueJob()
	{
		Game.NewPlayer();
		Assert.Equal(120, ContentData.GetContentWeightForActualMachine());
		Assert.Equal(new[] { "EGG_02_COMMON", "EGG_02_RARE", "EGG_02_EPIC", "EGG_02_LEGENDARY" }, ContentData.GetContentForMachineByType("MACHINE_02", "EGG").Select(c => c.entityId));
		// Five common eggs take 30, four take 60, and six on MACHINE_03 take 60.
		Assert.Equal(30, EggTime.GetEggTimeByAmountAndRarity(5, "COMMON").time);
		Assert.Equal(60, EggTime.GetEggTimeByAmountAndRarity(4, "COMMON").time);
		Assert.Equal(60, EggTime.GetEggTimeByAmountAndRarity(6, "COMMON", "MACHINE_03").time);
		Assert.Equal("MACHINE_01", Machine.GetMachineByUnlockToys().id);
		// MACHINE_02 holds the eight toys TOY_25 to TOY_32, and repeat calls return the same list
		// instance, so callers share it.
		Assert.Equal(Enumerable.Range(25, 8).Select(i => "TOY_" + i), Toy.GetAllToysPerMachine("MACHINE_02").Select(t => t.id));
		Assert.Empty(Toy.GetAllToysPerMachine("MACHINE_99"));
		Assert.Same(Toy.GetAllToysPerMachine("MACHINE_02"), Toy.GetAllToysPerMachine("MACHINE_02"));
	}

	[Fact]
	public void RowsGiveDefaultsForMissingKeysAndThrowOnBadNumbers()
	{
		// Missing keys give empty strings and zeros.
		Toy toy = Toy.Create(Row("{\"id\":\"TOY_X\"}"));
		Assert.Equal(("TOY_X", "", 0, 0), (toy.id, toy.rarity, toy.sortOrder, toy.freeCoins));
		Machine machine = Machine.Create(Row("{\"toysToUnlockAmount\":4}"));
		Assert.Equal(("", 4, 0, ""), (machine.id, machine.toysToUnlockAmount, machine.resetPrice, machine.contentDataId));
		EggTime eggTime = EggTime.Create(new List<JsonData> { Row("{\"rarity\":\"RARE\"}") }).Single();
		Assert.Equal(("RARE", 0, 0, ""), (eggTime.rarity, eggTime.time, eggTime.coinsSpeedUpCost, eggTime.machineId));
		EggContent content = EggContent.Create(Row("{}"));
		Assert.Equal(("", 0, 0), (content.entityId, content.weight, content.quantity));
		Assert.Equal(0, ContentData.Create(Row("{\"id\":\"C\"}")).weight);
		// The key has a leading space, yet taskAmount still reads 3.
		Assert.Equal(3, Task.Create(Row("{\"id\":\"T\",\" taskAmount\":3}")).taskAmount);

		// A word, 1.5 or an empty string throws FormatException rather than falling back to 0.
		Assert.Throws<FormatException>(() => Toy.Create(Row("{\"sortOrder\":\"first\"}")));
		Assert.Throws<FormatException>(() => Machine.Create(new List<JsonData> { Row("{\"id\":\"M\"}"), Row("{\"resetPrice\":1.5}") }));
		Assert.Throws<FormatException>(() => EggTime.Create(Row("{\"time\":\"soon\"}")));
		Assert.Throws<FormatException>(() => EggContent.Create(new List<JsonData> { Row("{\"weight\":\"heavy\"}") }));
		Assert.Throws<FormatException>(() => ContentData.Create(Row("{\"weight\":\"\"}")));
		Assert.Throws<FormatException>(() => Task.Create(Row("{\"taskGroup\":\"one\"}")));
	}

	[Fact]
	public void WeightsAreSummedPerEggAndPerMachine()
	{
		PlayerManager pm = Game.NewPlayer();
		// EGG_01_COMMON's content weights sum to 120 and EGG_02_COMMON's to 40.
		Assert.Equal(120, EggContent.GetWeightByEgg(Egg.Create(DAO.SearchInsideCategoryByField("Items", "Egg", "id", "EGG_01_COMMON"))));
		Assert.Equal(40, EggContent.GetWeightByEgg(Egg.Create(DAO.SearchInsideCategoryByField("Items", "Egg", "id", "EGG_02_COMMON"))));
		Assert.Equal(6, EggContent.GetAmountOfContentForEgg("EGG_01_RARE"));
		// True when the toy is in at least one of the listed contents.
		Assert.True(EggContent.IsEggInMachine(new List<string> { "EGG_CONTENT_02_COMMON", "EGG_CONTENT_02_RARE" }, "TOY_30"));
		Assert.False(EggContent.IsEggInMachine(new List<string> { "EGG_CONTENT_02_RARE" }, "TOY_01"));
		Assert.Empty(ContentData.GetContentForMachineByType("MACHINE_01", "egg"));
		try {
			// The actual-machine lookups follow the switch to MACHINE_03; the finally block
			// switches back and waits for the save, so later tests start on MACHINE_01.
			pm.SetCurrentMachine("MACHINE_03");
			Assert.Equal(120, ContentData.GetContentWeightForActualMachine());
			Assert.Equal("PINATA_03", ContentData.GetContentForActualMachine().Single(c => c.entityType == "PINATA").entityId);
		} finally {
			pm.SetCurrentMachine("MACHINE_01");
			Game.WaitForSave();
		}
	}

	[Fact]
	public void MachineByUnlockToysFollowsTheCollectedCount()
	{
		PlayerManager pm = Game.NewPlayer();
		List<string> reached = new List<string>();
		try {
			// With 1 to 4 toys the answer is MACHINE_01, with 5 to 11 it is MACHINE_02, and the
			// twelfth toy reaches MACHINE_03.
			for (int i = 1; i <= 12; i++) {
				pm.GrantItem("TOY_" + i.ToString("00"));
				reached.Add(Machine.GetMachineByUnlockToys().id);
			}
		} finally {
			PopupManager.Instance.CloseAllPopups();
		}
		Assert.Equal(Enumerable.Repeat("MACHINE_01", 4).Concat(Enumerable.Repeat("MACHINE_02", 7)).Append("MACHINE_03"), reached);
	}

	[Fact]
	public void TaskByGroupAndSearchMisses()
	{
		// Group 2 may give either of two tasks, so the amount is tied to the id: 2 or 3.
		Task task = Task.GetTaskByGroup(2);
		Assert.Contains(task.id, new[] { "TASK_OPEN_EGG_2", "TASK_OPEN_EGG_3" });
		Assert.Equal(task.id == "TASK_OPEN_EGG_2" ? 2 : 3, task.taskAmount);
		Assert.Equal("TASK_COMPLETED_TASK_3", Task.GetTaskByGroup(4).id);
		Assert.Null(Task.GetTaskByGroup(9));
		// A search miss gives an empty JsonData, not null, and Create turns it into a toy with an
		// empty id.
		JsonData miss = DAO.SearchInsideCategoryByField("Items", "Toy", "id", "TOY_99");
		Assert.Empty(miss.Keys);
		Assert.Equal("", Toy.Create(miss).id);
		Assert.Empty(DAO.SearchInsideCategoryByFieldList("Areas", "Machine", "id", "MACHINE_99"));
	}

	[Fact]
	public void PinataJob()
	{
		Pinata pinata = PinataManager.Instance.GetOneRandom();
		Assert.Contains(pinata.id, new[] { "PINATA_01", "PINATA_02", "PINATA_03" });
		Assert.Equal(20, PinataManager.Instance.GetOneById("PINATA_02").maxTaps);
		Assert.Null(PinataManager.Instance.GetOneById("PINATA_99"));
	}
}
