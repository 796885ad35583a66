using LitJson;
using UnityEngine;

public class LocalizationManager : Singleton<LocalizationManager>
{
	/// <summary>
	/// The text of the key's row in the column of the language kept in PlayerPrefs ("language",
	/// English by default). An unknown key or a missing column gives the key itself.
	/// </summary>
	public string GetLocalizationText(string key)
	{
		JsonData row = DAO.SearchInsideCategoryByField("Localization", "Localization", "key", key);
		string language = PlayerPrefs.GetString("language", "English");
		return row.Keys.Contains(language) ? row[language].ToString() : key;
	}
}
