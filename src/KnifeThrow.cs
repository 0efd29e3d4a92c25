/*
 * Skill that throws a knife at the enemy nearest the player each time its cooldown runs out while
 * any enemy is alive. It uses the distances that Enemy.Update stores on each enemy.
 */
using UnityEngine;
using System.Linq;
using DG.Tweening;

public class KnifeThrow : Skill
{
    private Spawner spawner;
    [SerializeField] private float cooldown = 2;
    [SerializeField] private GameObject knife;
    [SerializeField] private float currentCD;
    private Player pl;
    private void Awake()
    {
        spawner = FindObjectOfType<Spawner>();
        pl = transform.parent.parent.GetComponent<Player>();
        
    }
    private void Update()
    {
        currentCD -= 1 * Time.deltaTime;
        if(spawner.livingEnemies.Count>0 && currentCD < 0)
        { 
            // Two passes find the smallest disToPlayer, then the first enemy with exactly that
            // value. The exact float match holds because both passes read the same field.
            float minDistance = spawner.livingEnemies.Min(x => x.disToPlayer);
            var nearestEnemy = spawner.livingEnemies.First(x => x.disToPlayer == minDistance);
            if(nearestEnemy==null)
            {
                return;
            }
            var go = Instantiate(knife, transform.position, knife.transform.rotation);
            Vector3 vectorToTarget = nearestEnemy.transform.position - go.transform.position;
            float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
            // Atan2 gives the angle from the +x axis. Subtracting 90 aims the sprite's up axis at
            // the target, on top of the prefab's own z rotation. Example: a target straight above
            // gives 90 - 90 = 0.
            go.transform.rotation = Quaternion.Euler(0f, 0f, (angle - 90) + go.transform.rotation.eulerAngles.z);
            go.GetComponent<KnifeProjectile>().TargetEnemy(nearestEnemy.transform.position);
            // The cooldown resets only after a throw, so with no enemies it stays below zero and
            // fires as soon as one appears.
            currentCD = cooldown;
        }
        
    }
}
