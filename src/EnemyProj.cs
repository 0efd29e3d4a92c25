/*
 * Projectile that flies along its local up axis, damages the player and disappears on contact, and
 * otherwise removes itself after 10 seconds.
 */
using UnityEngine;

public class EnemyProj : Projectile
{
    [SerializeField] private float speed;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            collision.gameObject.GetComponent<Player>().RecieveDamage(damageAmount);
            Destroy(gameObject);
        }
    }
    private void Awake()
    {
        if (gameObject != null)
        {
            Destroy(gameObject, 10f);
        }
    }
    private void Update()
    {
        // RangedEnemy spawns it rotated so that its up axis points at the player.
        transform.position += transform.up * Time.deltaTime * speed;
    }
}
