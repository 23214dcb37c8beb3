using UnityEngine;

/// <summary>
/// One instance of T, made on first use on an object of its own that is kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;
	
	public static T Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject obj = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(obj);
				instance = obj.AddComponent<T>();
			}
			return instance;
		}
	}
}
