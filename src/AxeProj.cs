/*
 * Launches an axe on a jump arc from where it spawns to a random point near the player, spinning
 * it until it lands, then destroys it. Any Enemy it passes through takes its inherited
 * damageAmount.
 */
using DG.Tweening;
using UnityEngine;

public class AxeProj : Projectile
{
    [SerializeField] private Vector2 range = Vector2.zero;
    public int jumpStrength = 10;
    public float duration = 2f;
    private Player pl;
    [SerializeField] private float fallPosition;
    [SerializeField] private AnimationCurve anCurve;

    private void Awake()
    {
        pl = FindObjectOfType<Player>();
        DoAnim();

    }
    private void DoAnim()
    {
        // Jump height is 70% to 100% of jumpStrength, so a value of 10 gives a height between 7
        // and 10.
        float jPower = Random.Range(jumpStrength * 0.7f, jumpStrength * 1f);
        var tween = transform.DORotate(new Vector3(0, 0, 360), duration, RotateMode.FastBeyond360).SetLoops(-1);
        // The target x is the player's x plus a random offset in range.x..range.y, and the target
        // y is the player's y plus fallPosition. The looping spin tween is killed before the
        // object is destroyed.
        transform.DOJump(new Vector3(Random.Range(range.x, range.y) + pl.transform.position.x, pl.transform.position.y + fallPosition, 0), jPower, 1, duration, false).SetEase(anCurve).OnComplete(
            () => { tween.Kill(); Destroy(gameObject); });
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.CompareTag("Enemy"))
        {
            collision.gameObject.GetComponent<Enemy>().RecieveDamage(damageAmount);
        }
    }

}
