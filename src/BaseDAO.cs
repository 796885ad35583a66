using LitJson;
using Newtonsoft.Json;

/// <summary>
/// Base of the catalogue rows. The source row is not saved with the profile; the row's own fields
/// are.
/// </summary>
public class BaseDAO
{
	[JsonIgnore]
	public JsonData data;
}
