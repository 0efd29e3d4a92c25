/*
 * Explosion that grows to full scale and damages the player on trigger contact. If triggerMore is
 * true, it also shows indicators at four points addValue away and, after 1.2 s, spawns copies of
 * itself there. triggerMore is cleared before the copies are made, so each copy inherits false and
 * the chain stops after one ring of four. The original and all copies disappear one second after
 * the copies spawn.
 */
using DG.Tweening;
using System.Threading.Tasks;
using UnityEngine;

public class Explosion : MonoBehaviour
{
    [SerializeField] private int dam;
    public bool triggerMore = true;
    [SerializeField] private GameObject indicator;
    [SerializeField] private float addValue;

    private async void Awake()
    {
        transform.DOScale(Vector3.one, 0.5f);
        // The four offsets are left, right, below and above. With addValue 2 at (0,0) they are
        // (-2,0), (2,0), (0,-2) and (0,2).
        Vector3 vec1 = new Vector3(transform.position.x - addValue, transform.position.y, transform.position.z);
        Vector3 vec2 = new Vector3(transform.position.x + addValue, transform.position.y, transform.position.z);
        Vector3 vec3 = new Vector3(transform.position.x, transform.position.y - addValue, transform.position.z);
        Vector3 vec4 = new Vector3(transform.position.x, transform.position.y + addValue, transform.position.z);
        // Copies stop here, after starting their own scale tween, and make no indicators.
        if(!triggerMore)
        {
            return;
        }
        GameObject indicator1 = Instantiate(indicator, vec1, Quaternion.identity);
        GameObject indicator2 = Instantiate(indicator, vec2, Quaternion.identity);
        GameObject indicator3 = Instantiate(indicator, vec3, Quaternion.identity);
        GameObject indicator4 = Instantiate(indicator, vec4, Quaternion.identity);
        Destroy(indicator1, 1.2f);
        Destroy(indicator2, 1.2f);
        Destroy(indicator3, 1.2f);
        Destroy(indicator4, 1.2f);
        // The indicators and this wait share the same 1.2 s, so the indicators vanish as the
        // copies appear.
        await DOVirtual.DelayedCall(1.2f, null, false).AsyncWaitForCompletion();
        triggerMore = false;
        GameObject insExp = Instantiate(gameObject, vec1, Quaternion.identity);
        // Copies are set to zero scale right after spawning, so they can grow again under their
        // own scale tween.
        insExp.transform.localScale = Vector3.zero;
        GameObject insExp2 = Instantiate(gameObject, vec2, Quaternion.identity);
        insExp2.transform.localScale = Vector3.zero;
        GameObject insExp3 = Instantiate(gameObject, vec3, Quaternion.identity);
        insExp3.transform.localScale = Vector3.zero;
        GameObject insExp4 = Instantiate(gameObject, vec4, Quaternion.identity);
        insExp4.transform.localScale = Vector3.zero;
        Destroy(gameObject, 1f);
        Destroy(insExp, 1f);
        Destroy(insExp2, 1f);
        Destroy(insExp3, 1f);
        Destroy(insExp4, 1f);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            collision.gameObject.GetComponent<Player>().RecieveDamage(dam);
        }
    }
}
