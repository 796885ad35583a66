using System.Collections.Generic;

public class HatManager : Singleton<HatManager>
{
	private List<Hat> hats;

	/// <summary>
	/// Loads the catalogue on first use. Returns null for an unknown id.
	/// </summary>
	public Hat GetHat(string id)
	{
		if (this.hats == null) {
			this.hats = Hat.GetAllHats();
		}

		foreach (Hat hat in this.hats) {
			if (hat.id == id) {
				return hat;
			}
		}

		return null;
	}

	public void GrantHat(Hat hat)
	{
		Singleton<PlayerManager>.Instance.GrantHat(hat.id);
	}
}
