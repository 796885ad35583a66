using UnityEngine;

/// <summary>
/// Instance is the live T in the loaded scenes, or else a new GameObject holding a new T that is
/// kept across scene loads. A destroyed instance compares equal to null and is looked up again.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					GameObject singleton = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(singleton);
					instance = singleton.AddComponent<T>();
				}
			}

			return instance;
		}
	}
}
