/*
 * Skill that keeps a ring of fire elements around the player and spins the ring with an endless
 * linear rotation. On the U key, once a cooldown has run out, it scales the ring to double size
 * and back. Each level-up rebuilds the ring from scratch with one more evenly spaced element.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class FireShield : Skill
{
    

    [SerializeField] private float cooldown;
    [SerializeField] private int numOfProjectiles;
    [SerializeField] private GameObject fireShieldElemPrefab;
    [SerializeField] private Player pl;
    [SerializeField] private float rotDuration;
    [SerializeField] private float radius = 5f;
    [SerializeField] private List<GameObject> fireElements = new List<GameObject>();
    [SerializeField] private float scaleDuration = 2f;



    private void Awake()
    {
        // Centers the ring on its parent.
        transform.localPosition = Vector3.zero;
        pl = transform.parent.parent.GetComponent<Player>();
        transform.DORotate(new Vector3(0, 0, 360), rotDuration, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
        // The text says numOfProjectiles + 1 because the first OnLevelup, which AddSkill calls
        // right after spawning, adds one element.
        description = "Summon " + (numOfProjectiles + 1).ToString() + " that spin around your character, and deal damage with each hit. Click 'U' to enlarge the circle.";

    }
    private void Update()
    {
        // The timer is reset to 10 s after each use, so the serialized cooldown only sets the
        // delay before the first use.
        cooldown -= 1 * Time.deltaTime;
        if (Input.GetKey("u") && cooldown < 0)
        {
            // Each phase lasts scaleDuration, 2 s by default, so a full enlarge and shrink takes 4
            // s.
            transform.DOScale(new Vector3(2, 2, 1), scaleDuration).OnComplete(
                () =>
                {
                    transform.DOScale(Vector3.one, scaleDuration);
                }
                );
            cooldown = 10f;
        }
    }
    public override void OnLevelup()
    {
        base.OnLevelup();
        foreach (GameObject g in fireElements)
        {
            Destroy(g);
        }
        fireElements.Clear();
        numOfProjectiles++;
        Debug.Log(numOfProjectiles);
        // This is integer division. With 7 elements the step is 51, so the angles run from 51 to
        // 357 and the gap between the last and first is 54 degrees.
        int step = 360 / numOfProjectiles;
        for (int i = 1; i < numOfProjectiles + 1; i++)
        {
            float y = Mathf.Sin(i * step * Mathf.Deg2Rad);
            float x = Mathf.Cos(i * step * Mathf.Deg2Rad);
            // Positions are in world space around the player. The elements are parented to this
            // rotating object so they orbit with it.
            Vector2 vec = new Vector2(x * radius + pl.transform.position.x, y * radius + pl.transform.position.y);
            GameObject go = Instantiate(fireShieldElemPrefab, vec, Quaternion.identity, transform);
            fireElements.Add(go);
        }
    }

}
