/*
 * Wider trigger child that switches its parent ExperiencePoint to chasing once the player enters.
 */
using UnityEngine;

public class ExpCollider : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            transform.parent.GetComponent<ExperiencePoint>().chase = true;
        }
    }
}
