using UnityEngine;

/// <summary>
/// Component singleton. Instance is the registered copy, or the one found in the loaded scenes;
/// it is null when none exists (SystemManager.IsInitialized relies on that), nothing is created.
/// The first copy to wake registers itself and, when it sits on a root object, survives scene
/// loads; a later copy (for example the one in the next scene) destroys its own GameObject.
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}

	protected virtual void Awake()
	{
		if (instance == null)
		{
			instance = this as T;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
			return;
		}
		if (transform.parent == null)
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}
