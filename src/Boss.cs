/*
 * Boss enemy whose attack, after a windup, randomly picks either a ram dash past the player or a
 * delayed explosion where the player stood. It then shakes, deals damage if the player is in
 * range, and stays stunned for two more seconds. Enemy.Update calls initAttack every frame while
 * the player is in range, and the cooldown check lets only one call proceed. Its death also shows
 * an element on the scene canvas.
 */
using DG.Tweening;
using System.Threading.Tasks;
using UnityEngine;

public class Boss : Enemy
{
    Tween tw;
    [SerializeField] private float overshoot;
    [SerializeField] private GameObject ramCollider;
    [SerializeField] private GameObject indicator;
    [SerializeField] private GameObject explosion;
    [SerializeField] private AnimationCurve anCurve;
    [SerializeField] private Canvas canvas;
    private void OnEnable()
    {
        canvas = FindObjectOfType<Canvas>();
    }
    public override async void initAttack()
    {
        base.initAttack();
        if(currentAttackCD > 0)
        {
            return;
        }
        currentAttackCD = attackCD;
        stunned = true;
        // attackWindup is in milliseconds, so 200 becomes a 0.2 s delay. Setting stunned
        // beforehand stops Update from moving the boss or triggering another attack.
        await DOVirtual.DelayedCall(attackWindup / 1000f, null, false).AsyncWaitForCompletion();
        // The boss may be destroyed during the await. Unity's overloaded == reports a destroyed
        // object as null.
        if(this==null)
        {
            return;
        }
        int x = Random.Range(0, 2);
        if(x == 0)
        {
            Vector2 vec = Vector2.zero;
            float dist = Vector3.Distance(transform.position, pl.transform.position);
            // vec becomes the unit direction from player to boss, then is negated and scaled by
            // dist + overshoot, so the target lies beyond the player. Example: boss at (0,0),
            // player at (3,4) and overshoot 2 give dist 5 and a target of (4.2,5.6).
            vec.x = (transform.position.x - pl.transform.position.x) / dist;
            vec.y = (transform.position.y - pl.transform.position.y) / dist;
            vec = (dist + overshoot) * -vec;
            vec = new Vector2(transform.position.x + vec.x, transform.position.y + vec.y);
            var go = Instantiate(indicator, vec, Quaternion.identity);
            // The ram collider stays on for 3 s, while the move takes 2 s.
            ramCollider.SetActive(true);
            Destroy(go, 3);
            transform.DOMove(vec, 2f, false).SetEase(anCurve);
            await DOVirtual.DelayedCall(3, null, false).AsyncWaitForCompletion();
            ramCollider.SetActive(false);
        }
        else
        {
            // The position is captured before the windup, so the explosion lands where the player
            // was.
            Vector3 targetPos = pl.transform.position;
            GameObject indicatorC = Instantiate(indicator, targetPos, Quaternion.identity);
            await DOVirtual.DelayedCall(attackWindup / 1000f, null, false).AsyncWaitForCompletion();
            Instantiate(explosion, targetPos, Quaternion.identity);
            Destroy(indicatorC);
        }
        if(this==null)
        {
            return;
        }
        tw = transform.DOShakePosition(1, 1, 10, 90, false, true);
        // Enemy.Update refreshes disToPlayer every frame, even while the boss is stunned.
        if (attackRange > disToPlayer)
        {
            pl.RecieveDamage(damageAmount);      
        }
        await Task.Delay(2000);
        stunned = false;
    }
    public override void Death()
    {
        base.Death();
        // This relies on the canvas's seventh child being the element to show.
        canvas.transform.GetChild(6).gameObject.SetActive(true);
    }
    private void OnDestroy()
    {
        // Stops the shake tween so it does not keep driving this transform after destruction.
        if (tw != null)
        {
            tw.Kill();
        }
    }
}
