/*
 * Base enemy that chases the player every frame, starts an attack when within attackDistance, and
 * flashes a color when hit. Subclasses override initAttack and set stunned to pause chasing and
 * further attack calls while an attack plays out. Death drops an experience point and removes the
 * enemy from the spawner's living list, which KnifeThrow reads to pick targets.
 */
using DG.Tweening;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour
{
    public int attackWindup = 200;
    public float attackCD = 3f;

    [SerializeField] private int maxHitPoints = 100;
    private int currentHitPoints;
    [SerializeField] private GameObject expPoint;
    public int speed;
    public Player pl;
    public bool stunned;
    [SerializeField] private float attackDistance;
    public float attackRange;
    public float damageAmount; 
    

    public float currentAttackCD;
    [SerializeField] private float decreaseAtt;
    [SerializeField] public float disToPlayer;
    public Spawner spawner;

    private Color mainCol;
    [SerializeField] private Color secondaryColor;
    private SpriteRenderer sRenderer;


    private void Awake()
    {
        pl = FindObjectOfType<Player>();
        sRenderer = GetComponent<SpriteRenderer>();
        mainCol = sRenderer.material.color;
        currentHitPoints = maxHitPoints;
    }
    private void Update()
    {
        // The cooldown drains at decreaseAtt per second and may go negative, which subclasses
        // treat as ready.
        currentAttackCD -= Time.deltaTime * decreaseAtt;
        // This runs before the stunned check, so attacks and KnifeThrow see a current distance
        // even during a stun.
        disToPlayer = Vector3.Distance(pl.transform.position, transform.position);
        if(stunned)
        {
            return;
        }
        if (attackDistance > disToPlayer)
        {
            // Called every frame while in range; subclasses return early until currentAttackCD has
            // run out.
            initAttack();
        }
        transform.position = Vector3.MoveTowards(transform.position, pl.transform.position, speed * Time.deltaTime);
    }
    public virtual void Death()
    {
        Instantiate(expPoint, transform.position, Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 360))));
        spawner.livingEnemies.Remove(this);
        Destroy(gameObject);
    }

    public virtual async void initAttack()
    {

    }

    public async void RecieveDamage(float amount)
    {
        // The amount is truncated to int, so 2.9 removes 2 HP.
        currentHitPoints -= (int)amount;
        sRenderer.material.color = secondaryColor;
        // Death fires once, on the hit that takes HP below zero, so a hit that lands exactly on 0 HP
        // leaves the enemy alive.
        if (currentHitPoints < 0 && currentHitPoints + (int)amount >= 0)
        {
            Death();
        }
        // The color resets after 500 ms. The null check covers the enemy being destroyed in the
        // meantime, including by Death above.
        await Task.Delay(500);
        if(this==null)
        {
            return;
        }
        sRenderer.material.color = mainCol;
    }
}
