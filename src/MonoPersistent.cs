using UnityEngine;

public abstract class MonoPersistent<T> : MonoBehaviour
	where T: MonoBehaviour
{
	private static T instance;
	public static T Instance {
		get {
			return instance;
		}
	}
	public void Awake() {
		// Only the first instance is registered and kept across scenes; later copies are destroyed
		// without running OnAwake.
		if(instance == null) {
			instance = gameObject.GetComponent<T>();
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
			return;
		}
		OnAwake();
	}
	public virtual void OnAwake() { }
}
