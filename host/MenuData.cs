using System.Collections.Generic;
using UnityEngine;

// The menu's game data, as the "Menu" scene's MenuController holds it in Unity: made-up numbers
// that fit the code's indexing (characters in PlayerController.Character order, levels 1-10,
// a battle pass of ten pages of five entries up to 5000 badges).
static class MenuData
{
    public static readonly string[] Names = { "William", "JamesNet", "RitaMorgan", "TrevorMarsh", "Butcher", "Hag", "Plague" };
    static readonly string[] Professions = { "Sheriff", "Engineer", "Huntress", "Priest", "Butcher", "Witch", "Doctor" };
    // Level 1 stats: hp, min damage, max damage.
    static readonly float[][] Stats =
    {
        new float[] { 100, 20, 28 }, new float[] { 90, 16, 24 }, new float[] { 80, 24, 36 }, new float[] { 110, 18, 26 },
        new float[] { 1000, 50, 70 }, new float[] { 850, 40, 60 }, new float[] { 900, 44, 64 }
    };
    static readonly string[][] Talents =
    {
        new[] { "Quick Draw", "Steady Aim", "Last Stand" }, new[] { "Turret", "Overclock", "Repair Kit" },
        new[] { "Double Shot", "Eagle Eye", "Light Step" }, new[] { "Blessing", "Holy Water", "Sanctuary" },
        new[] { "Chainsaw", "Rage", "Bloodlust" }, new[] { "Doll", "Curse", "Illusion" },
        new[] { "Hide", "Fog", "Heal" }
    };
    static readonly string[][] Perks =
    {
        new[] { "Thick Skin", "Hunger", "Trap Sense", "Rampage" }, new[] { "Dark Gift", "Whispers", "Hex", "Old Blood" },
        new[] { "Miasma", "Rot", "Swarm", "Pestilence" }
    };
    // Only these characters start open; the others open through the battle pass (prefs "Char_<id>Open").
    static readonly bool[] OpenAtStart = { true, false, true, false, true, false, false };

    // expCap[level] = exp needed at that level for the next one; levelCosts[level] = silver for it. Level 10 is the last.
    public static readonly int[] ExpCap = { 0, 30, 60, 100, 150, 210, 280, 360, 450, 550 };
    public static readonly int[] LevelCosts = { 0, 100, 250, 500, 800, 1200, 1700, 2300, 3000, 4000 };

    // The skins of every character, three of each kind: name, quality, silver, gold, special cost, only in safes.
    // Skin 0 is the default; character skin 2 comes only from the battle pass, weapon skin 2 only from safes.
    static readonly (string name, int quality, int soft, int hard, bool special, bool box)[] CharacterSkinRows =
        { ("Classic", 0, 0, 0, false, false), ("Veteran", 1, 300, 0, false, false), ("Legend", 3, 0, 0, true, false) };
    static readonly (string name, int quality, int soft, int hard, bool special, bool box)[] WeaponSkinRows =
        { ("Standard", 0, 0, 0, false, false), ("Engraved", 1, 150, 20, false, false), ("Cursed", 2, 0, 0, false, true) };
    static readonly (string name, int quality, int soft, int hard, bool special, bool box)[] SpecialSkinRows =
        { ("Standard", 0, 0, 0, false, false), ("Rusty", 1, 250, 0, false, false), ("Golden", 2, 0, 40, false, false) };

    public static CharacterSettings[] Characters(GameObject[] models)
    {
        var all = new CharacterSettings[Names.Length];
        for (int id = 0; id < all.Length; id++)
        {
            string name = Names[id];
            var c = new CharacterSettings
            {
                open = OpenAtStart[id],
                characterName = name,
                characterProfession = Professions[id],
                characterAvatar = Build.Sprite(name + " avatar"),
                characterBiography = name + " Bio",
                level = 1,
                currHp = Stats[id][0],
                currMinDamage = Stats[id][1],
                currMaxDamage = Stats[id][2],
                talants = new Talant[3],
                perks = new Perk[0],
            };
            for (int t = 0; t < 3; t++)
            {
                c.talants[t] = new Talant
                {
                    talantName = Talents[id][t],
                    talantDescription = name + " TalantDesc_" + t,
                    activeIcon = Build.Sprite(Talents[id][t] + " icon"),
                    nonActiveSprite = Build.Sprite(Talents[id][t] + " locked icon"),
                    dropChance = 1,
                    open = t == 0,
                };
            }
            if (id > 3)
            {
                c.perks = new Perk[4];
                for (int p = 0; p < 4; p++)
                {
                    string perk = Perks[id - 4][p];
                    c.perks[p] = new Perk { perkName = perk, perkDescription = perk + " Desc", perkIcon = Build.Sprite(perk + " icon") };
                }
            }
            Transform model = models[id].transform;
            c.characterSkins = Skins(name, "Skin", CharacterSkinRows, model);
            c.weaponSkins = Skins(name, "Weapon", WeaponSkinRows, model);
            // William's ability uses his weapon skin (PlayerController), so he has no special skins.
            c.specialSkins = id == 0 ? new Skin[0] : Skins(name, "Special", SpecialSkinRows, model);
            all[id] = c;
        }
        return all;
    }

    // A skin's model is a child of the character's model; LoadSkins shows the equipped one.
    static Skin[] Skins(string character, string kind, (string name, int quality, int soft, int hard, bool special, bool box)[] rows, Transform model)
    {
        var skins = new Skin[rows.Length];
        for (int i = 0; i < rows.Length; i++)
        {
            var r = rows[i];
            string name = character + " " + kind + " " + r.name;
            var go = Build.Obj(name, model);
            go.SetActive(false);
            skins[i] = new Skin
            {
                name = name,
                models = new[] { go },
                icon = Build.Sprite(name + " icon"),
                skinQuality = r.quality,
                softCost = r.soft,
                hardCost = r.hard,
                specialEffect = i == 0 ? "" : name + " Effect",
                specialCost = r.special,
                onlyBox = r.box,
                specialCostDescription = r.special ? "BattlepassOnly" : r.box ? "SafeOnly" : "",
                defaultSkin = i == 0,
            };
        }
        return skins;
    }

    // The battle pass: 50 entries (ten pages of five), 100 badges apart up to 5000. Both rows cycle
    // through every reward type.
    static readonly BattlepassContentPart.Type[] SimpleTypes =
    {
        BattlepassContentPart.Type.Soft, BattlepassContentPart.Type.CharacterExp, BattlepassContentPart.Type.SimpleSafe,
        BattlepassContentPart.Type.Hard, BattlepassContentPart.Type.HpBooster, BattlepassContentPart.Type.CharacterExpBooster,
        BattlepassContentPart.Type.Skin, BattlepassContentPart.Type.BigSafe, BattlepassContentPart.Type.Character
    };
    static readonly BattlepassContentPart.Type[] GoldTypes =
    {
        BattlepassContentPart.Type.Hard, BattlepassContentPart.Type.Skin, BattlepassContentPart.Type.BigSafe,
        BattlepassContentPart.Type.Character, BattlepassContentPart.Type.CharacterExpBooster, BattlepassContentPart.Type.Soft,
        BattlepassContentPart.Type.SimpleSafe, BattlepassContentPart.Type.HpBooster, BattlepassContentPart.Type.CharacterExp
    };
    static readonly int[] LockedCharacters = { 1, 3, 5, 6 };

    public static BattlepassContent[] Battlepass()
    {
        var icons = new Dictionary<BattlepassContentPart.Type, Sprite>();
        var pass = new BattlepassContent[50];
        for (int i = 0; i < pass.Length; i++)
        {
            pass[i] = new BattlepassContent
            {
                costTrophies = 100 * (i + 1),
                simpleContentContainer = new[] { Part(SimpleTypes[i % 9], i, icons) },
                goldContentContainer = new[] { Part(GoldTypes[i % 9], i, icons) },
            };
        }
        return pass;
    }

    static BattlepassContentPart Part(BattlepassContentPart.Type type, int entry, Dictionary<BattlepassContentPart.Type, Sprite> icons)
    {
        if (!icons.ContainsKey(type))
        {
            icons[type] = Build.Sprite("bp " + type + " icon");
        }
        var part = new BattlepassContentPart { type = type, name = type.ToString(), icon = icons[type] };
        switch (type)
        {
            case BattlepassContentPart.Type.Soft: part.value = 200; break;
            case BattlepassContentPart.Type.Hard: part.value = 10; break;
            case BattlepassContentPart.Type.CharacterExp: part.value = 20; break;
            case BattlepassContentPart.Type.HpBooster: part.value = 3; break;
            case BattlepassContentPart.Type.CharacterExpBooster: part.value = 50; break;
            case BattlepassContentPart.Type.Character:
                part.value = LockedCharacters[(entry / 3) % LockedCharacters.Length];
                part.name = Names[part.value];
                break;
            case BattlepassContentPart.Type.Skin:
                // The battle pass only skin: character skin 2 ("Legend").
                part.forCharacterId = entry % Names.Length;
                part.specialId = 0;
                part.value = 2;
                part.name = Names[part.forCharacterId] + " Skin Legend";
                break;
        }
        return part;
    }

    // The safes' fixed loot: the first entry is in every safe, the others are drawn by chance
    // (MenuController adds character power, talents and safe-only skins to this list).
    public static List<Loot> SafeLoot()
    {
        var loot = new List<Loot>
        {
            new Loot(Loot.Type.Soft, 0, 0, Build.Sprite("silver icon"), 0, 0, 0, 50, 150),
            new Loot(Loot.Type.Hard, 20, 1, Build.Sprite("gold icon"), 0, 0, 0, 2, 8),
            new Loot(Loot.Type.Soft, 30, 0, Build.Sprite("silver pile icon"), 0, 0, 0, 100, 300),
            new Loot(Loot.Type.HpDoubler, 20, 0, Build.Sprite("hp doubler icon"), 0, 0, 0, 1, 3),
        };
        foreach (var l in loot)
        {
            l.dontRemove = true;
        }
        return loot;
    }
}
