using System.Collections.Generic;

public class DailyTaskManager : Singleton<DailyTaskManager>
{
	/// <summary>
	/// One random task from each of the groups 1 to amount, keyed by task id; a group with no
	/// tasks is skipped.
	/// </summary>
	public Dictionary<string, Task> GetRandomDailyTasks(int amount)
	{
		Dictionary<string, Task> tasks = new Dictionary<string, Task>();
		for (int group = 1; group <= amount; group++) {
			Task task = Task.GetTaskByGroup(group);
			if (task != null) {
				tasks[task.id] = task;
			}
		}

		return tasks;
	}
}
