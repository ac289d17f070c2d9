/*
 * Launches a coin up and to the left with a random velocity each time it is enabled. It
 * deactivates itself once it falls below the bottom of the screen, and OnDisable moves it back to
 * the world origin.
 */
using System;
using UnityEngine;

public class Coin : MonoBehaviour 
{
    private float endPos = 0;
    private Rigidbody2D rigid2D;
    private SpriteRenderer spriteRender;

    private void Awake()
    {
        rigid2D = GetComponent<Rigidbody2D>();
        spriteRender = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        Vector3 edge = Camera.main.ScreenToWorldPoint(Vector3.zero);
        float sizeCoin = spriteRender.bounds.size.y / 2;
        // Subtracting half the sprite height disables the coin only when it is fully below the
        // view.
        endPos = edge.y - sizeCoin;
    }

    private void OnEnable()
    {
        float yForce = UnityEngine.Random.Range(5.5f, 10);
        float xForce = UnityEngine.Random.Range(6.5f, 9.5f);
        int direct = -1;
        // direct is fixed at -1, so the horizontal velocity is always leftward, between -6.5 and
        // -9.5.
        rigid2D.velocity = new Vector2(xForce * direct, yForce);
    }

    private void OnDisable()
    {
        transform.position = Vector3.zero;
    }

    private void Update()
    {
        if (transform.position.y <= endPos)
        {
            gameObject.SetActive(false);
        }
    }
}
