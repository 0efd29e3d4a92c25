/*
 * Skill that spawns axes at the player's position each time its timer runs out, and sets each
 * axe's damage from the skill level.
 */
using UnityEngine;

public class AxeThrow : Skill
{

    [SerializeField] private int numOfProjectiles = 1;
    [SerializeField] private float cooldown;
    private float currentCd;
    [SerializeField] private GameObject axePrefab;
    private Player pl;

    private void Awake()
    {
        // GameplayManager.AddSkill places skills under the player's first child, so the Player is
        // two parents up.
        pl = transform.parent.parent.GetComponent<Player>();
    }
    private void Update()
    {
        currentCd -= 1 * Time.deltaTime;
        if (currentCd < 0)
        {
            // OnLevelup also raises numOfProjectiles, so a repeat pick raises both terms of this
            // count.
            for (int i = 0; i < numOfProjectiles + currentLevel; i++)
            {
                var go = Instantiate(axePrefab, pl.transform.position, Quaternion.identity);
                // Damage is 5 plus 2 per level, so level 3 gives 11.
                go.GetComponent<AxeProj>().damageAmount = 5 + currentLevel * 2;
            }
            currentCd = cooldown;
        }
    }
    public override void OnLevelup()
    {
        base.OnLevelup();
        numOfProjectiles++;
    }
}
