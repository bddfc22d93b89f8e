/*
 * Projectile that destroys itself on any collision or trigger contact.
 */
using UnityEngine;

public class BallShootLv4 : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D col)
    {
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        Destroy(gameObject);
    }
}
