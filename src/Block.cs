/*
 * Block that destroys itself on its first collision with anything.
 */
using UnityEngine;
using UnityEngine.UI;
public class Block : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collisionInfo)
    {
        Destroy(gameObject);
    }
}
