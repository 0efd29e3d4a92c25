/*
 * Runs the player character: each frame it reads the movement axes, places a helper object ahead
 * of the player and, unless canMove is false, moves the player and keeps the main camera centred
 * on it. Experience and hit points are kept here and shown in TextMeshPro labels and in bars whose
 * x scale is the current fraction. Filling the experience cap calls the GameplayManager's
 * level-up, and dropping below zero hp shows the lose panel and freezes game time. Other scripts
 * reach it through the static instance.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Player : MonoBehaviour
{
    [SerializeField]
    private float speed = 5f;
    [SerializeField]
    public Vector3 move = Vector3.zero;
    [SerializeField]
    private Vector3 camPos = Vector3.zero;
    private Camera cam;
    /// <summary>
    /// Set in Awake to the first Player that wakes; a later copy removes only this component.
    /// </summary>
    public static Player instance { get; private set; }
    public float experience = 0;
    /// <summary>
    /// Grows by 50 at each level-up, so the second level needs 150 points.
    /// </summary>
    public float experienceCap = 100; 
    [SerializeField]
    private float currentHp;
    [SerializeField]
    private float maxHp=100f;
    [SerializeField]
    private GameObject expBar;
    [SerializeField]
    private GameObject hpBar;
    [SerializeField]
    private GameObject expTxt;
    [SerializeField]
    private GameObject hpTxt;
    [SerializeField] 
    private GameplayManager gm;
    [SerializeField]
    private GameObject losePanel;
    [SerializeField]
    private GameObject dummy;
    public List<GameObject> skills = new List<GameObject>();
    public bool canMove = true;
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this);
        }
        else
            instance = this;
        cam = Camera.main;
        currentHp = maxHp;
        gm = FindObjectOfType<GameplayManager>();

      hpTxt.GetComponent<TextMeshProUGUI>().text= "Hp :"+currentHp.ToString();
        expTxt.GetComponent<TextMeshProUGUI>().text = "Exp :" + experience.ToString();
        expBar.transform.localScale = new Vector3(experience/experienceCap, expBar.transform.localScale.y, expBar.transform.localScale.z);
    }
    void Update()
    {
        move.y = Input.GetAxis("Vertical") * speed;
        move.x = Input.GetAxis("Horizontal") * speed;
        // The helper sits half of the velocity vector ahead of the player and keeps following the
        // input even while movement is locked.
        dummy.transform.position = new Vector3(transform.position.x + move.x*0.5f, transform.position.y + move.y * 0.5f, 0);
        if (!canMove)
          return;
        transform.position += move * Time.deltaTime;
        // The camera keeps its own depth and follows only x and y.
        camPos = new Vector3(transform.position.x, transform.position.y, cam.transform.position.z);
        cam.transform.position = camPos; 

        

    }
    public void GetExperience(int amount)
    {
        experience += amount;
        // Only one level-up happens per call: with experience 90, cap 100 and amount 250,
        // experience becomes 240 and the cap 150, and no further level-up happens until the next
        // call.
        if (experience >= experienceCap)
        {
            experience -= experienceCap; 
            experienceCap += 50;
            gm.OnLevelup();

        }
        expTxt.GetComponent<TextMeshProUGUI>().text = "Exp :" + experience.ToString();
        hpBar.transform.localScale = new Vector3(currentHp / maxHp, hpBar.transform.localScale.y, hpBar.transform.localScale.z);
        expBar.transform.localScale = new Vector3(experience / experienceCap, expBar.transform.localScale.y, expBar.transform.localScale.z);
    }
    public void RecieveDamage(float amount)
    {
        currentHp -= amount;
        hpBar.transform.localScale = new Vector3(currentHp / maxHp, hpBar.transform.localScale.y, hpBar.transform.localScale.z);
        hpTxt.GetComponent<TextMeshProUGUI>().text = "Hp :" + currentHp.ToString();
        // Exactly zero hp keeps the game going; only a negative value ends it, and time scale 0
        // stops movement that uses Time.deltaTime.
        if (currentHp < 0)
        {
            losePanel.SetActive(true);
            Time.timeScale = 0;
        }

    }
}
