/*
 * Spawns enemy waves, first three seconds after waking and then every 30 seconds. Each wave picks
 * a tier from the timer's minutes and places a random number of random enemies from that tier's
 * list at random points inside spawnRange around the origin, then raises both count bounds by 3.
 * At six minutes one boss is spawned instead and later waves do nothing. Every spawned enemy gets
 * this spawner assigned and is added to livingEnemies.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    [SerializeField]
    private int minumum;
    [SerializeField]
    private int maximum;
    [SerializeField]
    private Vector2 spawnRange;
    [SerializeField]
    private int tier;
    [SerializeField]
    public List<Enemy> livingEnemies = new List<Enemy>();
    /// <summary>
    /// Indexes 0 to 2 map to tier1list to tier3list, the same values SpawnWave computes as t.
    /// </summary>
    private List<List<Enemy>> enemiesLists;
    [SerializeField]
    public List<Enemy> tier1list = new List<Enemy>();
    [SerializeField]
    public List<Enemy> tier2list = new List<Enemy>();
    [SerializeField]
    public List<Enemy> tier3list = new List<Enemy>();
    [SerializeField]
    private bool boss;
    private Timer tim;
    [SerializeField]
    private GameObject bossGm;
    private void Awake()
    {
        tim=FindObjectOfType<Timer>();
        enemiesLists = new List<List<Enemy>>() { tier1list, tier2list, tier3list };
        InvokeRepeating("SpawnWave",3,30);

    }
    private void SpawnEnemies(int min,int max,Vector2 range,int tier)
    {
        // Integer Random.Range excludes max, so minimum 2 and maximum 5 yields 2 to 4 enemies.
        int amount=Random.Range(min, max);
        List<Enemy> list = enemiesLists[tier];
        for (int i = 0;i < amount; i++)
        {
            Vector2 pos=new Vector2(Random.Range(-range.x, range.x), Random.Range(-range.y, range.y));
            Enemy g = Instantiate(list[Random.Range(0,list.Count)], pos, Quaternion.identity);
            g.spawner = this;
            livingEnemies.Add(g);
        }
    }
    private void SpawnWave()
    {
        if (boss) return;
        // Two minutes per tier: at 4 or 5 minutes t is 2, and at 6 minutes t is 3, which calls
        // SpawnBoss.
        int t = Mathf.FloorToInt(tim.minutes/2);
        if (t > 2)
        {
            SpawnBoss();
            return;
        }
        SpawnEnemies(minumum,maximum, spawnRange, t);
        tier = t;
        minumum += 3;
        maximum += 3;

    }
    private void SpawnBoss()
    {
        boss = true;
        var t = Instantiate(bossGm, Vector3.zero, Quaternion.identity);
        t.GetComponent<Enemy>().spawner = this;
        livingEnemies.Add(t.GetComponent<Enemy>());
    }
}
