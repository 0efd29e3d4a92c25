/*
 * Scene-level singleton that runs the level-up flow. OnLevelup pauses time and fills the panel
 * with buttons for three distinct random skills. A click calls AddSkill, which either creates a
 * new skill under the player's first child or raises the level of the one already there, then
 * hides the panel and resumes time. Here pl.skills holds prefabs and tells a first pick from a
 * repeat.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameplayManager : MonoBehaviour
{
    public static GameplayManager instance { get; private set; }
    private Player pl;
    [SerializeField] private GameObject levelUpPanel;
    [SerializeField] private List<GameObject> skillList = new List<GameObject>();
    [SerializeField] private GameObject button;
    [SerializeField] private GameObject losePanel;
   
    private GameObject obj;
    private void Awake()
    {

        if (instance != null && instance != this)
        {
            // A duplicate removes only this component, not its GameObject.
            Destroy(this);
        }
        else
        {
            instance = this;
        }
        pl = FindObjectOfType<Player>();
    }

    public void AddSkill(GameObject go)
    {
        if (!pl.skills.Contains(go))
        {
            // Skills live under the player's first child, which is why they find the Player
            // through parent.parent.
            obj = Instantiate(go, pl.transform.GetChild(0));
            pl.skills.Add(go);
            levelUpPanel.SetActive(false);
            // A first pick runs OnLevelup with currentLevel unchanged, while repeat picks
            // increment currentLevel first.
            obj.GetComponent<Skill>().OnLevelup();
            Time.timeScale = 1;
        }
        else
        {
            GameObject temp = null;
            // The live instance is found by matching its Skill subtype to the prefab's, because
            // the list stores prefabs.
            foreach(Transform tr in pl.transform.GetChild(0))
            {
                Debug.Log(tr.name);
                if(tr.GetComponent<Skill>().GetType()==go.GetComponent<Skill>().GetType())
                {
                    temp = tr.gameObject;
                    break;
                }
            }
            temp.GetComponent<Skill>().currentLevel++;
            temp.GetComponent<Skill>().OnLevelup();
            levelUpPanel.SetActive(false);
            Time.timeScale = 1;
        }
        
    }
    public void OnLevelup()
    {
        levelUpPanel.SetActive(true);
        // One button per offered skill; the last level-up's buttons go.
        foreach (Transform tr in levelUpPanel.transform)
        {
            Destroy(tr.gameObject);
        }
        foreach (GameObject skill in ChoseSkill())
        {
            GameObject b = Instantiate(button, levelUpPanel.transform);
            b.GetComponent<TextMeshProUGUI>().text = skill.GetComponent<Skill>().description;
            // In C# 5 and later each foreach iteration captures its own variable, so each button
            // adds its own skill.
            b.GetComponent<Button>().onClick.AddListener(() => AddSkill(skill));
        }
        // A time scale of zero freezes all deltaTime-based movement and cooldowns while the panel
        // is open.
        Time.timeScale = 0;
    }
    private List<GameObject> ChoseSkill()
    {
        List<int> listint = new List<int>();
        List<GameObject> chosenSkills = new List<GameObject>();
        // Draws indices until three distinct ones are chosen, so skillList needs at least three
        // entries.
        while(chosenSkills.Count<3)
        {
            int rand = Random.Range(0, skillList.Count);
            if (!listint.Contains(rand))
            {
                listint.Add(rand);
                chosenSkills.Add(skillList[rand]);
            }
        }
        return chosenSkills;
    }
    public void Restart()
    {
        // The scene load completes on a later frame, so hiding the panel and restoring the time
        // scale still take effect.
        SceneManager.LoadScene("SampleScene");
        losePanel.SetActive(false);
        Time.timeScale = 1;
    }
}
