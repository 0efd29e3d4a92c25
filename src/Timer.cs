/*
 * Shows time since the level loaded as mm:ss and keeps whole minutes and seconds, which Spawner
 * reads to pick tiers.
 */
using UnityEngine;
using TMPro;
public class Timer : MonoBehaviour
{
    public float minutes;
    public float seconds;
    private TextMeshProUGUI tmp;
    private void Awake()
    {
        tmp=GetComponent<TextMeshProUGUI>();
    }
    private void Update()
    {
        // At 125 seconds, minutes is 2 and seconds is 5, shown as 02:05.
        minutes = Mathf.FloorToInt(Time.timeSinceLevelLoad / 60);
        seconds = Mathf.FloorToInt(Time.timeSinceLevelLoad % 60);
        tmp.text =string.Format("{0:00}:{1:00}", minutes, seconds);
        
    }
}
