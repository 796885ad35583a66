/*
 * Loads task definitions from JSON and picks one at random per taskGroup. Prefetch must run first:
 * it fills a static map from group number to tasks, and GetTaskByGroup only reads that map,
 * returning null for any group it lacks. Records without taskGroup land in group 0.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System.Linq;
using Jalvinix.Common;

public class Task : BaseDAO {
	public string id;
	public string taskType;
	public int taskAmount;
	public string rewardId;
	public int taskGroup;
	public int rewardAmount;
	/// <summary>
	/// Shared across all callers; each list holds at least one task, since a group is added only
	/// together with its first task.
	/// </summary>
	private static Dictionary<int, List<Task>> tasksPerGroup = new Dictionary<int, List<Task>>();
	/// <summary>
	/// One shared generator, so repeated calls made in quick succession keep drawing from one
	/// sequence instead of reseeding.
	/// </summary>
	private static System.Random rnd = new System.Random();

	public Task(){
	}

	// Exported constructor
	public static Task Create(JsonData passedData) {
		// rewardId and rewardAmount are copied as read; numeric fields default to 0 when absent
		// and throw on non-integer text.
		return new Task {
			data = passedData,
			id = passedData.Keys.Contains("id") ? passedData["id"].ToString() : string.Empty,
			taskType = passedData.Keys.Contains("taskType") ? passedData["taskType"].ToString() : string.Empty,
			taskAmount = passedData.Keys.Contains(" taskAmount") ? int.Parse(passedData[" taskAmount"].ToString()) : 0,
			rewardId = passedData.Keys.Contains("rewardId") ? passedData["rewardId"].ToString() : string.Empty,
			taskGroup = passedData.Keys.Contains("taskGroup") ? int.Parse(passedData["taskGroup"].ToString()) : 0,
			rewardAmount = passedData.Keys.Contains("rewardAmount") ? int.Parse(passedData["rewardAmount"].ToString()) : 0
		};

	}

	public static List<Task> Create(List<JsonData> passedData ) {
		List<Task> list = new List<Task>();
		foreach (JsonData val in passedData) {
			list.Add(new Task { 
				data = val, 
				id = val.Keys.Contains("id") ? val["id"].ToString() : string.Empty,
				taskType = val.Keys.Contains("taskType") ? val["taskType"].ToString() : string.Empty,
				taskAmount = val.Keys.Contains(" taskAmount") ? int.Parse(val[" taskAmount"].ToString()) : 0,
				rewardId = val.Keys.Contains("rewardId") ? val["rewardId"].ToString() : string.Empty,
				taskGroup = val.Keys.Contains("taskGroup") ? int.Parse(val["taskGroup"].ToString()) : 0,
				rewardAmount = val.Keys.Contains("rewardAmount") ? int.Parse(val["rewardAmount"].ToString()) : 0
			});
		}
		return list;
	}

	private static void FetchTasksPerGroup(){
		List<Task> allTasks = Task.Create (DAO.GetAllFromCategoryNameList ("Tasks", "Task"));
		foreach (Task task in allTasks) {
			if (!tasksPerGroup.ContainsKey(task.taskGroup)){
				tasksPerGroup.Add(task.taskGroup, new List<Task>());
			}
			tasksPerGroup[task.taskGroup].Add(task);
		}
	}

	public static void Prefetch() {
		FetchTasksPerGroup();
	}

	public static Task GetTaskByGroup(int group, int amount = 1){
		if (tasksPerGroup.ContainsKey(group)) {
			// Shuffles the indices 0 to Count-1 by random sort keys and uses the first, so a group
			// of 3 tasks yields the task at index 0, 1 or 2.
			return tasksPerGroup[group][Enumerable.Range(0, tasksPerGroup[group].Count).OrderBy(x => rnd.Next()).Take(amount).ToList()[0]];
		} else {
			return null;
		}
	}
}
