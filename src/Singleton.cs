using UnityEngine;

/// <summary>
/// Keeps the one woken instance of T in Instance.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get { return instance; }
	}

	protected virtual void Awake()
	{
		instance = this as T;
	}
}
