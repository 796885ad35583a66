/// <summary>
/// A code reply whose response object carries coin, gem, hat and toy rewards.
/// </summary>
public class SuccessCodeResponse
{
	public CodeRewards response;

	public class CodeRewards
	{
		public int coins;
		public int gems;
		public string hat;
		public string toy;
	}
}
