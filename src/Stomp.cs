/*
 * Jump-and-land skill: holding P after the cooldown has run out locks player movement and tweens
 * the player's z out by target along anCurve. It then unlocks movement and tweens z back in 40% of
 * the time. On landing it spawns a shockwave whose added damage and radius grow with currentLevel.
 */
using UnityEngine;
using DG.Tweening;
public class Stomp : Skill
{
    public override void OnLevelup()
    {
        base.OnLevelup();
        currentLevel++;
    }
    [SerializeField]
    private Player pl;
    [SerializeField]
    private float duration;
    [SerializeField]
    private AnimationCurve anCurve;
    [SerializeField]
    private float target;
    [SerializeField]
    private GameObject shockWave;
    [SerializeField]
    private float cooldown=10f;

    [SerializeField]
    private float currentCD;
    private void Awake()
    {

        // The Player comes from the grandparent transform and replaces any value set in the
        // inspector.
        pl = transform.parent.parent.GetComponent<Player>();
    }


    void Update()
    {
        // The countdown keeps running below zero, and a new stomp starts once it passes zero.
        currentCD -= 1 * Time.deltaTime;
        
        if (Input.GetKey("p")&&currentCD<0)
        {
            currentCD = cooldown;
            pl.canMove = false;
            float basePosZ = pl.transform.position.z;
            pl.transform.DOMoveZ
                (pl.transform.position.z + target, duration,false).SetEase(anCurve).OnComplete(()=>
                { pl.canMove = true; 
                pl.transform.DOMoveZ
                (basePosZ, duration*0.4f,false).SetEase(anCurve)
              .OnComplete(() =>
               {
                   var g=Instantiate(shockWave, pl.transform.position, Quaternion.identity);
                   // At level 2 this adds 20 damage and rad 2, so with the shockwave's base 20,
                   // each enemy hit takes 40.
                   g.GetComponent<Shockwave>().damageAmount = (currentLevel*10);
                   g.GetComponent<Shockwave>().rad = currentLevel;
               });    
                });


            
        }
    }
}
