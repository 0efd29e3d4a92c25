/*
 * Knife that tweens to a fixed point and hits the first Enemy it touches, stopping its tween and
 * destroying itself. If it hits nothing, it is removed just after arriving.
 */
using DG.Tweening;
using UnityEngine;

public class KnifeProjectile : Projectile
{
    [SerializeField] private float duration;
    private Tween tw;
    public void TargetEnemy(Vector3 enPos)
    {
        tw = transform.DOMove(enPos, duration);
        // The extra 0.1 s lets the tween reach the point before the knife is removed.
        Destroy(gameObject, duration+0.1f);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.CompareTag("Enemy"))
        {
            tw.Kill();
            collision.gameObject.GetComponent<Enemy>().RecieveDamage(damageAmount);
            Destroy(gameObject);
        }
    }
}
