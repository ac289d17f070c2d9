/*
 * Scrolls a repeating texture by advancing its horizontal offset each frame, faster once firing
 * starts. It stops when the game is over or the time scale is zero.
 */
using UnityEngine;

public class InfiniteBackground : BackgroundMove 
{
    [Space(10)]
    public MeshRenderer renderer;
    [Space(10)]
    public string sortingLayerName;
    public int sortingOrder;
    private float posX = 0;

    private void Start()
    {
        // The sorting settings are copied into the MeshRenderer once at start-up.
        renderer.sortingLayerName = sortingLayerName;
        renderer.sortingOrder = sortingOrder;
    }

    private void Update()
    {
        if (PlayController.Instance.GameOver == false)
        {
            if (Time.timeScale != 0)
            {
                if (PlayController.Instance.StartFire)
                    posX += normalSpeed;
                else
                    posX += slowSpeed;

                // This keeps the offset in the 0–1 range without a visible jump; for example, 0.98
                // + 0.05 = 1.03 becomes 0.03.
                if (posX > 1)
                    posX = posX - 1;

                renderer.material.mainTextureOffset = new Vector2(posX, 0);
            }
        }
    }
}
