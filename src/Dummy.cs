/*
 * Counts the wall triggers that overlap this child of the player and blocks the player's movement
 * while the count is above zero.
 */
using UnityEngine;

public class Dummy : MonoBehaviour
{
    private Player pl;
    private int walls;

    private void Awake()
    {
        pl = transform.parent.GetComponent<Player>();
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.CompareTag("Wall"))
        {
            walls++;
            pl.canMove = false;
        }    
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.gameObject.CompareTag("Wall"))
        {
            // A counter rather than a flag keeps movement blocked when the player leaves one of
            // two overlapping walls.
            if (--walls == 0)
                pl.canMove = true;
        }      
    }
}
