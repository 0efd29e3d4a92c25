/*
 * Enemy whose attack winds up, shakes in place, and damages the player if they are within
 * attackRange at that moment, then stays stunned for two seconds.
 */
using DG.Tweening;
using System.Threading.Tasks;
using UnityEngine;

public class MeleeEnemy : Enemy
{
    Tween tw;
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
        tw = transform.DOShakePosition(1, 1, 10, 90, false, true);
        if (attackRange > disToPlayer)
        {
            pl.RecieveDamage(damageAmount);      
        }
        // Task.Delay runs in real time and ignores the time scale, unlike the DOTween delay above.
        await Task.Delay(2000);
        stunned = false;
    }
    private void OnDestroy()
    {
        // Stops the shake tween so it does not act on a destroyed transform.
        if (tw != null)
        {
            tw.Kill();
        }
    }

}
