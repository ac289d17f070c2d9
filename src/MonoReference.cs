/*
 * Scene-scoped singleton: the first Awake registers its component, and later copies stay alive but
 * are not registered.
 */
using UnityEngine;

public abstract class MonoReference<T> : MonoBehaviour
	where T: MonoBehaviour
{
	private static T instance;
	public static T Instance {
		get {
			return instance;
		}
	}

	public void Awake() {
	    if(instance == null) {
			instance = gameObject.GetComponent<T>();
		}
		// OnAwake runs on every copy, registered or not.
		OnAwake();
	}

	public void OnDestroy() {
		OnDestroyObj();
		// Only the registered instance clears the static reference.
		if(instance == this as T) {
			instance = null;
		}
	}
    public virtual void OnAwake() { }
    public virtual void OnDestroyObj() { }
}
