#pragma warning disable 0162
using UnityEngine;


/// <summary>
/// At most one per GameObject; the empty menu path hides it from Add Component.
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("")]
public class PoolObject : MonoBehaviour
{
  public string poolName;  // the name of the pool
  public bool isPooled;    // is the gameObject in the pool?
}
