using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fires fireRate bullets per second while activateGun is on, reusing its inactive bullets.
/// </summary>
public class Gun : MonoBehaviour
{
    public bool activateGun;
    public GameObject bulletPrefab;
    public Transform firePoint;
    public float fireRate = 4;

    private readonly List<GameObject> _bullets = new List<GameObject>();
    private float _cooldown;

    protected void Update()
    {
        _cooldown -= Time.deltaTime;
        if (!activateGun || _cooldown > 0)
        {
            return;
        }

        _cooldown = 1 / fireRate;
        // The bullet prefab is inactive, so its OnEnable sees the start point set here.
        var bullet = _bullets.Find(x => !x.activeSelf);
        if (bullet == null)
        {
            bullet = Instantiate(bulletPrefab, transform.parent);
            _bullets.Add(bullet);
        }

        bullet.GetComponent<BulletMove>().SetStartPosition(firePoint);
        bullet.SetActive(true);
    }
}
