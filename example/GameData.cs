// The game's data in one place, as the scene files' inspector would hold it: the animals, levels,
// experience ranks, each continent's animal range, the market, the missions, the achievements,
// the saves' starting arrays and the names of the sounds the scripts ask for.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each Fill method writes into a component it is handed rather than adding one. AnimalNames sets
/// the length of the animal rows, the level rows (through levelExp, also 13 long) and the save
/// arrays, so one index picks the matching animal, level and save slot.
/// </summary>
public static class GameData
{
    // Animal i is raced on level i and ridden once beaten; 0 to 5 live on the first continent,
    // 6 to 11 on the second, 12 is its last rival.
    public static readonly string[] AnimalNames = {
        "pig", "sheep", "chicken", "donkey", "bear", "turtle", "big turtle",
        "boar", "tiger", "deer", "monkey", "elephant", "rhino" };

    // What each continent's menu music, race music and loading hints are called.
    public static readonly string[] Sounds = {
        "Menu_C1", "Menu_C2", "Game_C1", "Game_C2", "Sfx_Tick", "Sfx_CoinFly", "Sfx_Popup",
        "Sfx_NewMission", "Sfx_Lose", "Sfx_Win", "Sfx_Count", "Sfx_Go", "Sfx_Buy", "Sfx_GUI_LevelUp" };

    public static void FillStorage(Storage s)
    {
        s.Animals = new AnimalInfo[AnimalNames.Length];
        // Each stat comes from the index. For the bear (i = 4): minSpeed 9 + 2 = 11, maxSpeed 21,
        // strong 2 + 4/3 = 3 (integer division), Intelligence 0.95 - 0.2 = 0.75. For the rhino (i
        // = 12), Intelligence falls to 0.35.
        for (int i = 0; i < AnimalNames.Length; i++)
            s.Animals[i] = new AnimalInfo {
                Name = AnimalNames[i], minSpeed = 9 + i * 0.5f, maxSpeed = 17 + i, acceleration = 3,
                accelerationMin = 8, strong = 2 + i / 3, sound = new AudioClip("Run_" + AnimalNames[i], 1f),
                MinDistance = -15, MaxDistance = 10, Intelligence = 0.95f - 0.05f * i,
                riseDragCoefficient = 0.3f, descentDragCoefficient = 0.3f, minFPS = 12, maxFPS = 24,
                // A jump rises and comes back below its start, so it lands.
                JumpCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.35f, 1), new Keyframe(0.7f, 0), new Keyframe(1, -1)),
                MegajumpCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0), new Keyframe(1.3f, -1)),
                FallCurve = new AnimationCurve(new Keyframe(0, 2), new Keyframe(1, 6)),
                JumpHeigth = 4, MegajumpHeigth = 8, FallValue = 5 };

        // This is the experience each level asks for, one per animal. The loop below reads
        // AnimalNames[i], so this array must not outgrow AnimalNames. For example, level 12 needs
        // 45 experience and gives fruitsCount 20 + 120 = 140.
        int[] levelExp = { 0, 0, 2, 5, 8, 12, 16, 20, 24, 28, 33, 38, 45 };
        s.Levels = new LevelsInfo[levelExp.Length];
        for (int i = 0; i < levelExp.Length; i++)
            s.Levels[i] = new LevelsInfo { Name = "level " + i, fruitsCount = 20 + 10 * i, Experience = levelExp[i],
                Description = new[] { "race the " + AnimalNames[i] } };

        // The ranks are listed with ExpAmount rising from 5 to 65, in the order they are reached.
        s.Experiences = new[] {
            new ExperienceInfo { Name = "farm boy", ExpAmount = 5 },
            new ExperienceInfo { Name = "stable hand", ExpAmount = 12 },
            new ExperienceInfo { Name = "shepherd", ExpAmount = 20 },
            new ExperienceInfo { Name = "rancher", ExpAmount = 30 },
            new ExperienceInfo { Name = "farmer", ExpAmount = 45 },
            new ExperienceInfo { Name = "farm legend", ExpAmount = 65 } };

        // Each Vector2 holds the first and last animal index of a continent: 0 to 5 and 6 to 11.
        // Animal 12 falls inside neither range.
        s.ContinentsAnimals = new[] { new Vector2(0, 5), new Vector2(6, 11) };

        // Outfits: three per category, the first of each is the rider's own look.
        s.MarketItems = new[] {
            Outfit("straw hat", 0, 0, "hair_0", "Hair"), Outfit("cowboy hat", 0, 150, "hair_1", "Hair"), Outfit("crown", 0, 400, "hair_2", "Hair"),
            Outfit("shirt", 1, 0, "body_0", "Body"), Outfit("overalls", 1, 200, "body_1", "Body"), Outfit("tuxedo", 1, 500, "body_2", "Body"),
            Outfit("boots", 2, 0, "leg_low_0", "Leg_r_low", "Leg_l_low"), Outfit("sneakers", 2, 100, "leg_low_1", "Leg_r_low", "Leg_l_low"),
            Outfit("rollers", 2, 300, "leg_low_2", "Leg_r_low", "Leg_l_low") };
        // The price of each coin pack equals the fruit it names.
        s.MarketItemsCoins = new[] {
            new MarketInfoCoins { Name = "bag of fruit", description = "500 fruit", price = 500 },
            new MarketInfoCoins { Name = "cart of fruit", description = "1500 fruit", price = 1500 } };
        s.MarketItemsExp = new[] {
            new MarketInfoExp { Name = "1 experience", description = "one experience coin", price = 100, expAmount = 1 },
            new MarketInfoExp { Name = "5 experience", description = "five experience coins", price = 400, expAmount = 5 } };
        // The descriptions are fixed text, so they name the right animal only while indices 2 and
        // 3 stay chicken and donkey.
        s.MarketItemsAnimals = new[] {
            new MarketInfoAnimals { Name = AnimalNames[2], description = "buy the chicken", price = 300 },
            new MarketInfoAnimals { Name = AnimalNames[3], description = "buy the donkey", price = 600 } };
        // Three tiers per bonus, in bonusItems order: nitro time, double fruit, shield, mega jump.
        string[] bonus = { "nitro", "double fruit", "shield", "mega jump" };
        // There is one row per bonus, in the order of the bonus names, and one column per tier.
        // Column 0 matches the starting bonusItems in FillSaves.
        float[][] amounts = { new[] { 3f, 4, 5 }, new[] { 10f, 15, 20 }, new[] { 10f, 15, 20 }, new[] { 10f, 15, 20 } };
        // There are 4 bonuses times 3 tiers, stored at index b * 3 + t. Price is 100 * t * (b +
        // 1), so tier 1 of every bonus is free and the shield's tier 3 (b = 2, t = 2) costs 600.
        s.MarketItemsUpgrades = new MarketInfoUpgrades[12];
        for (int b = 0; b < 4; b++)
            for (int t = 0; t < 3; t++)
                s.MarketItemsUpgrades[b * 3 + t] = new MarketInfoUpgrades { Name = bonus[b] + " " + (t + 1),
                    description = bonus[b] + " lasts " + amounts[b][t] + " s", Category = b, price = 100 * t * (b + 1), upgradeAmount = amounts[b][t] };
    }

    /// <summary>
    /// The same texture and the "Character" atlas go to every bone listed. Boots name two bones, so
    /// their textureName and atlasName arrays have two entries each.
    /// </summary>
    static MarketInfo Outfit(string name, int category, int price, string texture, params string[] bones)
    {
        var m = new MarketInfo { Name = name, description = "wear the " + name, Category = category, price = price,
            boneName = bones, textureName = new string[bones.Length], atlasName = new string[bones.Length] };
        for (int i = 0; i < bones.Length; i++)
        {
            m.textureName[i] = texture;
            m.atlasName[i] = "Character";
        }
        return m;
    }

    // The saves as a first start finds them (the values ResetSettings gives).
    public static void FillSaves(SavesController s)
    {
        // There is one slot per animal. Only slot 0 starts at 1, so only the pig and the first
        // level begin unlocked.
        s.levels = new int[AnimalNames.Length];
        s.animals = new int[AnimalNames.Length];
        s.levels[0] = s.animals[0] = 1;
        // Five continents, with only the first open. lastAnimal starts the second continent at
        // animal 6, the start of its ContinentsAnimals range.
        s.continents = new[] { 1, 0, 0, 0, 0 };
        s.lastAnimal = new[] { 0, 6, 0, 0, 0 };
        s.currentLevel = 1;
        // The nine slots match the nine MarketItems. Indices 0, 3 and 6 are each category's first,
        // free outfit, bought and worn from the start.
        s.purchasedItems = new int[9];
        s.equippedItems = new int[9];
        s.purchasedItems[0] = s.purchasedItems[3] = s.purchasedItems[6] = s.equippedItems[0] = s.equippedItems[3] = s.equippedItems[6] = 1;
        // The trailing 10f makes the array a float array. The values equal tier 1 of each upgrade:
        // 3, 10, 10, 10.
        s.bonusItems = new[] { 3, 10, 10, 10f };
    }

    public static void FillMissions(MissionsController m)
    {
        // The list's order is the missions' index. Insert(3, win) below shifts "jump over 2
        // fences" and every later entry one place along, giving 14 missions in all.
        m.missionsDatabase = new List<MissionItem> {
            Mission("jump 5 times", MISSION_EVENT_TYPE.JUMP, 5, 1, 0, CONTINENT_TYPE.C1),
            Mission("collect 20 fruit", MISSION_EVENT_TYPE.COLLECT, 20, 1, 0, CONTINENT_TYPE.C1),
            Mission("run 500 m", MISSION_EVENT_TYPE.RUN, 500, 1, 0, CONTINENT_TYPE.UNIVERSAL, true),
            Mission("jump over 2 fences", MISSION_EVENT_TYPE.JUMP_OVER_FENCE, 2, 2, 0, CONTINENT_TYPE.C1),
            Mission("collect a nitro", MISSION_EVENT_TYPE.COLLECT_NITRO, 1, 1, 0, CONTINENT_TYPE.C1),
            Mission("catch a chicken", MISSION_EVENT_TYPE.CATCH_CHICKEN, 1, 2, 2, CONTINENT_TYPE.C1),
            Mission("smash 3 hay stacks", MISSION_EVENT_TYPE.DESTORY_SNOP, 3, 2, 2, CONTINENT_TYPE.C1),
            Mission("crash 3 times", MISSION_EVENT_TYPE.CRASH, 3, 1, 2, CONTINENT_TYPE.UNIVERSAL),
            Mission("run 1000 m without a crash", MISSION_EVENT_TYPE.RUN_WITHOUT_CRASH, 1000, 3, 5, CONTINENT_TYPE.UNIVERSAL),
            Mission("fall into a hole twice", MISSION_EVENT_TYPE.FIRED_IN_HOLE, 2, 1, 5, CONTINENT_TYPE.C1),
            Mission("collect 50 fruit", MISSION_EVENT_TYPE.COLLECT, 50, 2, 0, CONTINENT_TYPE.C2),
            Mission("jump 10 times", MISSION_EVENT_TYPE.JUMP, 10, 1, 0, CONTINENT_TYPE.C2),
            Mission("collect a shield", MISSION_EVENT_TYPE.COLLECT_CHIT, 1, 1, 0, CONTINENT_TYPE.C2) };
        // Beat the sheep on the pig: a mission tied to an animal and a level.
        MissionItem win = Mission("beat the sheep on the pig", MISSION_EVENT_TYPE.WIN_LEVEL, 1, 3, 0, CONTINENT_TYPE.C1);
        // Indices 0 and 1 are the pig and the sheep in AnimalNames.
        win.animalOfPlayer = 0;
        win.animalOfOpponent = 1;
        m.missionsDatabase.Insert(3, win);
        // Three blank slots, one per mission label that Scenes.Missions builds. The controller
        // fills them.
        m.activeMissions = new[] { new MissionItem(), new MissionItem(), new MissionItem() };
    }

    /// <summary>
    /// reservedType always starts equal to eventType. Only "run 500 m" passes global as true.
    /// </summary>
    static MissionItem Mission(string text, MISSION_EVENT_TYPE type, int count, int exp, int playerExp, CONTINENT_TYPE continent, bool global = false)
    {
        return new MissionItem { description = text, eventType = type, reservedType = type, count = count,
            expirience = exp, player_exp = playerExp, continent = continent, isGlobal = global };
    }

    // Achievement 0 is the tutorial's (GameHelp_Trigger_CompleteTutorial); DONE is no mission event.
    public static List<AchievmentItem> Achievements()
    {
        // Each count is the total of its event needed to earn the achievement. The tutorial's
        // needs one.
        return new List<AchievmentItem> {
            new AchievmentItem { eventType = MISSION_EVENT_TYPE.DONE, Achi_identifier = "achievement.tutorial", count = 1 },
            new AchievmentItem { eventType = MISSION_EVENT_TYPE.JUMP, Achi_identifier = "achievement.jumper", count = 100 },
            new AchievmentItem { eventType = MISSION_EVENT_TYPE.COLLECT, Achi_identifier = "achievement.collector", count = 1000 },
            new AchievmentItem { eventType = MISSION_EVENT_TYPE.CATCH_CHICKEN, Achi_identifier = "achievement.chicken", count = 10 },
            new AchievmentItem { eventType = MISSION_EVENT_TYPE.WIN_LEVEL, Achi_identifier = "achievement.winner", count = 10 },
            new AchievmentItem { eventType = MISSION_EVENT_TYPE.CRASH, Achi_identifier = "achievement.crasher", count = 50 },
            new AchievmentItem { eventType = MISSION_EVENT_TYPE.RUN, Achi_identifier = "achievement.runner", count = 10000 } };
    }

    public static void FillSounds(SoundController s)
    {
        // This sets how many AudioSources SoundController works with.
        s.AudioSourcesCount = 4;
        s.Sounds = new AudioClip[Sounds.Length];
        // The first four names (menu and race music for the two continents) get 60-second clips.
        // Every other sound gets a 0.5-second clip, so reordering Sounds changes which clips are
        // long.
        for (int i = 0; i < Sounds.Length; i++)
            s.Sounds[i] = new AudioClip(Sounds[i], i < 4 ? 60f : 0.5f);
    }
}
