/*
 * Creates one shared T on first access, using double-checked locking so that concurrent first
 * calls create only one instance.
 */
using System;

/// <summary>
/// 单例模式
/// </summary>
public abstract class Singleton<T> where T : new()
{
	private static T _instance;
	private static object _lock = new object();

	protected Singleton()
	{
	}

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				lock (_lock)
				{
					if (_instance == null)
					{
						_instance = Activator.CreateInstance<T>();
					}
				}
			}

			return _instance;
		}
	}
}
