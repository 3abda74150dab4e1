/*
 * Serializable description of a droppable reward: its type, drop chance, quality, icon, target
 * character and the range of counts it can drop in.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
[System.Serializable]
public class Loot
{
    public enum Type { HpDoubler, Soft, Hard, CharacterExp, Skin, Talant }
    public Type lootType;
    public float dropChance;
    public int quality;

    public Sprite icon;

    public int forCharacterId;
    public int specialId;
    public int value;

    public int minimumCount;
    public int maximumCount;
    public bool dontRemove;

    public Loot()
    {

    }

    /// <summary>
    /// Copies each argument into its field; dontRemove is not a parameter and stays false.
    /// </summary>
    public Loot(Type _type, float _dropChance, int _quality, Sprite _icon, int _forCharacterId, int _specialId, int _value, int _minimum, int _maximum)
    {
        lootType = _type;
        dropChance = _dropChance;
        quality = _quality;
        icon = _icon;
        forCharacterId = _forCharacterId;
        specialId = _specialId;
        value = _value;
        minimumCount = _minimum;
        maximumCount = _maximum;           
    }
}
