/*
 * Holds a normal and a slow speed as component fields.
 */
using UnityEngine;

public class BackgroundMove : MonoBehaviour
{
    public float normalSpeed;
    public float slowSpeed;
}
