/*
 * Serializable data for one perk: name, description, active and inactive icons, timer.
 */
using UnityEngine;


[System.Serializable]
public class PerkInfo
{
    public string perkName;

    public string perkDescription;

    public Sprite activeIcon;
    public Sprite unactiveIcon;

    public int timer;
}
