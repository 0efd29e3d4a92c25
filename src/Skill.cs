/*
 * Base for skills: a description, a level starting at 1, and an overridable level-up hook.
 */
using UnityEngine;

public class Skill : MonoBehaviour
{
    public string description;
    public int currentLevel = 1;
    public virtual void OnLevelup() { }
}
