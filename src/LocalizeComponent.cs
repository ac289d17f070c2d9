using UnityEngine;

/// <summary>
/// Sets the text for key on Start through the subclass.
/// </summary>
public abstract class LocalizeComponent : MonoBehaviour
{
    public string key;

    void Start()
    {
        OnSetText(Service<Localize>.Instance.Get(key));
    }

    public abstract void OnSetText(string text);
}
