/*
 * Base class for projectiles that holds the damage each one deals.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public int damageAmount;
}
