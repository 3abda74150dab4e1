/*
 * Serializable data for battle-pass tiers: each tier costs a number of trophies and holds separate
 * reward lists for the simple and gold tracks, and each reward records its type, value, icon,
 * description and target ids.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BattlepassContentPart
{
    public enum Type
    {
        HpBooster, 
        Character,
        Soft,
        Hard,
        CharacterExp,
        BigSafe,
        SimpleSafe,
        Skin,
        CharacterExpBooster
    }

    public Type type;

    public string name;

    public Sprite icon;

    public int value;

    public int forCharacterId;
    public int specialId;

    public string description;

    public int bigMultiplicator;

    public bool onlyForBig;

    
}

[System.Serializable]
public class BattlepassContent
{
    public int costTrophies;

    public BattlepassContentPart[] simpleContentContainer;
    public BattlepassContentPart[] goldContentContainer;
}
