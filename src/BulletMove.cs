/*
 * Moves a projectile each frame until it passes a screen edge, then deactivates it. Start fixes
 * the x limit once, and OnEnable resets position and aim each time the object is switched back on.
 * A tag of "EBullet" or "ERocket" marks an enemy shot: it travels left toward the player. Any
 * other tag flies straight right. SetStartPosition must be called before re-enabling if the shot
 * should reappear at a spawn point.
 */
using System;
using UnityEngine;

public class BulletMove : MonoBehaviour 
{
    public float speed = 1;
    public int damage = 10;
    public SpriteRenderer spriteRender;

    private Transform startPoint;
    private Vector3 playerDirect;
    private float endPos;

    private void Start()
    {
        SetEndPosition();
    }

    private void SetEndPosition()
    {
        // The world point at screen pixel (0,0) is the bottom-left corner, so edge.x is the left
        // border of the view.
        Vector3 edge = Camera.main.ScreenToWorldPoint(Vector3.zero);

        float height = Camera.main.orthographicSize * 2.0f;
        // Visible world width is the orthographic height times the aspect ratio; for example, size
        // 5 at 1920x1080 gives height 10 and width about 17.78.
        float screenWidth = height / Screen.height * Screen.width;
        float sizeBullet = spriteRender.bounds.size.x / 2;

        // Adding half the sprite width means the shot is fully off-screen before it is disabled:
        // enemy shots past the left border, player shots past the right one.
        if (tag == "EBullet" || tag == "ERocket")
        {
            endPos = edge.x - sizeBullet;
        }
        else
        {
            endPos = edge.x + screenWidth + sizeBullet;
        }
    }

    private void Update()
    {
        if (tag == "EBullet" || tag == "ERocket")
        {
            transform.position += playerDirect * Time.deltaTime * speed;

            //Ratation
            float angle = Mathf.Atan2(playerDirect.y, playerDirect.x) * Mathf.Rad2Deg;
            Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
            // Slerp with t = 1 returns q itself, so the sprite snaps to face its travel direction.
            transform.rotation = Quaternion.Slerp(transform.rotation, q, 1.0f);

            if (transform.position.x <= endPos)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            transform.position += new Vector3(Time.deltaTime * speed, 0, 0);

            if (transform.position.x >= endPos)
            {
                gameObject.SetActive(false);
            }
        }
    }

    private void OnEnable()
    {
        if (startPoint != null)
        {
            transform.position = startPoint.position;
        }

        // The aim point is the player's position with a random vertical offset of up to ±1.4 for
        // "EBullet" and ±5 for "ERocket". The direction is computed once here and never updated,
        // so the shot flies in a straight line.
        if (tag == "EBullet" || tag == "ERocket")
        {
            float t1 = -1.4f;
            float t2 = 1.4f;
            if (tag == "ERocket")
            {
                t1 = -5;
                t2 = 5;
            }
            // The position reset above must happen first, because the direction is measured from
            // the current position.
            Vector3 target = new Vector3(PlayerController.Instance.transform.position.x, PlayerController.Instance.transform.position.y + UnityEngine.Random.Range(t1, t2), 0);
            playerDirect = (target - transform.position).normalized;
        }
    }

    public void SetStartPosition(Transform value)
    {
        startPoint = value;
    }
}
