/*
 * Exposes Disapper, which deactivates this object; Awake, Update and FadeScreen have empty bodies.
 */
using UnityEngine;

public class EventScript : MonoBehaviour {

    private ParticleSystem ps;

    private void Awake()
    {
    }

    private void Update()
    {
    }

    public void Disapper()
    {
        gameObject.SetActive(false);
    }

    public void FadeScreen()
    {
    }
}
