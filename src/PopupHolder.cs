using UnityEngine;

/// <summary>
/// Root of the holder view that UIController clones around each popup.
/// </summary>
public class PopupHolder : MonoBehaviour
{
}
