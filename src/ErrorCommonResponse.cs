/// <summary>
/// Error reply shape: an error object with a numeric code and a message.
/// </summary>
public class ErrorCommonResponse
{
	public CommonError error;

	public class CommonError
	{
		public int code;
		public string message;
	}
}
