/*
 * Enemy whose attack, after the windup, leaps toward a point ahead of the player in their movement
 * direction and marks the landing with a temporary indicator. It then shakes, deals damage if the
 * player is in range, and stays stunned for two seconds.
 */
using DG.Tweening;
using System.Threading.Tasks;
using UnityEngine;

public class JumpingEnemy : Enemy
{
    
    [SerializeField] private float jPower;
    Tween tw, tw2;
    [SerializeField] private float dist = 4;
    [SerializeField] private GameObject indicator;
    public override async void initAttack()
    {
        base.initAttack();
        if (currentAttackCD > 0)
        {
            return;
        }
        currentAttackCD = attackCD;
        stunned = true;
        await DOVirtual.DelayedCall(attackWindup / 1000f, null, false).AsyncWaitForCompletion();
        if(this==null)
        {
            return;
        }
        // The target is the player's position plus pl.move times dist. Example: a move of (1,0)
        // with dist 4 puts it 4 units to the player's right.
        Vector3 vec = new Vector3(pl.move.x * dist, pl.move.y * dist, 0) + pl.transform.position;
        tw2 = transform.DOJump(vec, jPower, 1, 1.2f, false);
        GameObject go =Instantiate(indicator, vec, Quaternion.identity);
        Destroy(go, 2f);
        // Damage is checked after 1 s, before the 1.2 s jump has finished.
        await DOVirtual.DelayedCall(1, null, false).AsyncWaitForCompletion();
        if(this==null)
        {
            return;
        }
        tw = transform.DOShakePosition(1, 1, 10, 90, false, true);
        if (attackRange > disToPlayer)
        {
            pl.RecieveDamage(damageAmount);
        }
        await Task.Delay(2000);
        stunned = false;
    }
    /// <summary>
    /// Both tweens are killed so neither keeps driving a destroyed transform.
    /// </summary>
    private void OnDestroy()
    {
        if (tw != null)
        {
            tw.Kill();
        }
        if (tw2 != null)
        {
            tw2.Kill();
        }
    }
}
