/*
 * Expanding ring spawned on landing by the stomp skill: it tweens its scale linearly to range plus
 * rad times its starting size over duration, then destroys itself. While it grows, it removes
 * enemy projectiles it touches and deals damageAmount plus baseDamage to enemies.
 */
using UnityEngine;
using DG.Tweening;
public class Shockwave : Projectile
{
    [SerializeField]
    float duration = 2f;
    [SerializeField]
    float range = 1f;
    [SerializeField]
    int baseDamage = 20;
    public int rad;
    private void Start()
    {
        Vector3 scale = transform.localScale * (range + rad);
        transform.DOScale(scale, duration).SetEase(Ease.Linear).OnComplete(() => { Destroy(gameObject); });
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("EnemyProjectile"))
            Destroy(collision.gameObject);
        if (collision.gameObject.CompareTag("Enemy"))
        {
            collision.gameObject.GetComponent<Enemy>().RecieveDamage(damageAmount+baseDamage);
        }
    }
}
