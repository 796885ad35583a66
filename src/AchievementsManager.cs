using System.Collections.Generic;

public class AchievementsManager : Singleton<AchievementsManager>
{
	private List<string> grantedAchievements = new List<string>();

	/// <summary>
	/// Unlocks every achievement of this type whose amount is reached, each once per run.
	/// </summary>
	public void TryToGrantAchievement(AchievementType type, int amount)
	{
		foreach (Achievement achievement in Achievement.GetAll()) {
			if (achievement.type == type.ToString() && amount >= achievement.amount && !this.grantedAchievements.Contains(achievement.id)) {
				this.grantedAchievements.Add(achievement.id);
				GooglePlayManager.UnlockAchievement(achievement.id);
				Singleton<PlayerManager>.Instance.SetAchievementReceivedFlag();
			}
		}
	}
}
