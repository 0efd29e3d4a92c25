/*
 * Pickup that gives expValue to the player on contact. Once ExpCollider sets chase, it homes in on
 * Player.instance.
 */
using UnityEngine;

public class ExperiencePoint : MonoBehaviour
{
    [SerializeField] private int expValue = 2;
    public bool chase;
    [SerializeField] private float speed;
    [SerializeField] private float addSpeed;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            Player.instance.GetExperience(expValue);
            Destroy(gameObject);
        }
    }
    private void Update()
    {
        if(!chase)
        {
            return;
        }
        transform.position = Vector3.MoveTowards(transform.position, Player.instance.transform.position, speed * Time.deltaTime);
        // Speed grows by addSpeed every second without limit, so a chasing pickup eventually
        // outpaces any fixed player speed.
        speed += addSpeed * Time.deltaTime;
    }
}
