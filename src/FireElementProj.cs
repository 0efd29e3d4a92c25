/*
 * Shield element that damages an Enemy on every trigger entry without being consumed.
 */
using UnityEngine;

public class FireElementProj : Projectile
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.CompareTag("Enemy"))
        {
            collision.gameObject.GetComponent<Enemy>().RecieveDamage(damageAmount);
        }
    }
}
