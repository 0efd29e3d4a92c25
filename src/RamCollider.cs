/*
 * Boss child trigger, switched on only during a ram dash, that damages the player by dam on each
 * entry.
 */
using UnityEngine;

public class RamCollider : MonoBehaviour
{
    [SerializeField] private int dam;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.CompareTag("Player"))
        {
            collision.gameObject.GetComponent<Player>().RecieveDamage(dam);
        }
    }
}
