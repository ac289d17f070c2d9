/*
 * Turns the object each frame by x, y and z degrees per second around its local axes.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public int x;
    public int y;
    public int z;

    void Update()
    {
        if (x != 0 || y != 0 || z != 0)
        {
            transform.Rotate(x * Time.deltaTime, y * Time.deltaTime, z * Time.deltaTime);
        }
    }
}
