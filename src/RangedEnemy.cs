/*
 * Enemy whose attack winds up, then fires one projectile aimed at the player and stays stunned for
 * two seconds.
 */
using DG.Tweening;
using System.Threading.Tasks;
using UnityEngine;

public class RangedEnemy : Enemy
{
    
    [SerializeField] private GameObject projectile;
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
        // The enemy may have been destroyed during the windup.
        if (this == null)
        {
            return;
        }
        tw = transform.DOShakePosition(1, 1, 10, 90, false, true);
        Vector3 vectorToTarget = pl.transform.position - transform.position;
        float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
        // Subtracting 90 turns the Atan2 angle into a rotation whose up axis faces the player,
        // matching EnemyProj's flight along transform.up. A player directly to the right gives
        // -90.
        Vector3 rot = new Vector3(0, 0, angle - 90);
        Instantiate(projectile, transform.position, Quaternion.Euler(rot));
        await Task.Delay(2000);
        stunned = false;
    }
    private void OnDestroy()
    {
        // Stops the shake tween when the enemy is destroyed.
        if (tw != null)
        {
            tw.Kill();
        }
    }
}
