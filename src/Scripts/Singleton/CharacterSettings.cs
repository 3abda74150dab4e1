/*
 * Serializable data classes describing a playable character: bio, level and experience, current
 * health and damage range, talents, monster perks, and the selected and available skins for the
 * character, weapon and special slots. Skin holds a skin's models, icon, quality and costs. Perk
 * and Talant hold names, descriptions and icons, and Talant also carries a drop chance and an open
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;
using SleekRender;

[System.Serializable]
public class Skin
{
    public string name;

    public GameObject[] models; 

    public Sprite icon;
    public int skinQuality;

    public int softCost;
    public int hardCost;

    public string specialEffect;

    public bool specialCost;
    public bool onlyBox;
    public string specialCostDescription;
    public bool defaultSkin;

}

[System.Serializable]
public class Perk
{
    public string perkName;
    public string perkDescription;
    public Sprite perkIcon;
}

[System.Serializable]
public class Talant
{
    public string talantName;
    public string talantDescription;

    public Sprite activeIcon;
    public Sprite nonActiveSprite;

    public float dropChance;

    public bool open;
}

[System.Serializable]
public class CharacterSettings
{
    public bool open;

    [Header("\t\tBio")]
    public string characterName;
    public string characterProfession;
    public Sprite characterAvatar;
    public string characterBiography;

    [Header("\t\tStats")]
    public int level;
    public int currExp;

    public float currHp;
    public float currMinDamage;
    public float currMaxDamage;

    public int ultimateRank;
    public Talant[] talants;
    public int currTalant;
    public int openTalants;

    [Header("\t\tMonster Perks")]
    public Perk[] perks;

    [Header("\t\tSkins")]
    public int currCharacterSkin;
    public int currWeaponSkin;
    public int currSpecialSkin;

    public Skin[] characterSkins;
    public Skin[] weaponSkins;
    public Skin[] specialSkins;

    /// <summary>
    /// Starts at 1 for new instances, unlike level, which starts at 0.
    /// </summary>
    public int _currLevel = 1;
}
