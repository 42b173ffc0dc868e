/*
 * Keeps one shared instance of the MonoBehaviour T across scene loads. Instance finds an existing
 * T or else creates a hidden GameObject that holds one. Awake keeps the first instance and
 * destroys any later duplicates.
 */
using UnityEngine;

public class UnitySingleton<T> : MonoBehaviour where T : Component
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(T)) as T;
				if (_instance == null)
				{
					GameObject obj = new GameObject();
					obj.hideFlags = HideFlags.HideAndDontSave;
					_instance = (T)obj.AddComponent(typeof(T));
				}
			}
			return _instance;
		}
	}

	public virtual void Awake()
	{
		DontDestroyOnLoad(gameObject);
		if (_instance == null)
		{
			_instance = this as T;
		}
		else if (_instance != this)
		{
			Destroy(gameObject);
		}
	}
}
