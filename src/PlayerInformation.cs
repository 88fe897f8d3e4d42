/*
 * Holds the player's saved progress in a singleton that is created on first access. The first read
 * of SharedInformation creates it and calls Load, which reads every field from PlayerPrefs and
 * uses defaults on a fresh install. Save writes the fields back and packs the weapon, buff and
 * level lists into strings: each entry ends with "!", fields are separated by "<:>", and dates use
 * "yyyy-MM-dd HH:mm:ss". Load parses the same format, then either checks the daily bonus or starts
 * the bonus clock. The experience helpers derive level thresholds from one recursive formula.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

public class PlayerInformation
{
    private static PlayerInformation _sharedInformation;

    public static PlayerInformation SharedInformation
    {
        get
        {
            if (_sharedInformation == null)
            {
                _sharedInformation = new PlayerInformation();
                // The field is assigned before Load runs, so any access to SharedInformation
                // during Load reaches this same instance instead of creating another.
                _sharedInformation.Load();
            }
            return _sharedInformation;
        }
    }

    public int Health { get; set; }

    public int Money { get; set; }

    public int Gem { get; set; }

    public int Level { get; set; }

    public int ExpPoints { get; set; }

    public int TalentsPoints { get; set; }

    public float ReloadTime { get; set; }

    public float MoveSpeed { get; set; }

    public float CriticalHitChance { get; set; }

    public int BulletCount { get; set; }

    public int MaxBulletCount { get; set; }

    public int MedecineCount { get; set; }

    public WeaponInformation CurrentWeapon { get; set; }

    public List<WeaponState> WeaponStates { get; set; }

    public List<BuffState> BuffStates { get; set; }

    public List<LevelInformation> AvialebleLevels { get; set; }

    public DateTime LastBonusTime { get; set; }

    public int CompletedLevelsCount { get; set; }

    /// <summary>
    /// When forceWrite is false, values are only set in PlayerPrefs and not flushed. The flush is
    /// left to a later PlayerPrefs.Save call, such as the one in IAPManager's quit or pause
    /// handler.
    /// </summary>
    public void Save(bool forceWrite = true)
    {
        UnityEngine.PlayerPrefs.SetInt("Player_Health", Health);
        UnityEngine.PlayerPrefs.SetInt("Player_Money", Money);
        UnityEngine.PlayerPrefs.SetInt("Player_Gem", Gem);
        UnityEngine.PlayerPrefs.SetInt("Player_Level", Level);
        UnityEngine.PlayerPrefs.SetInt("Player_ExpPoints", ExpPoints);
        UnityEngine.PlayerPrefs.SetInt("Player_TalentsPoints", TalentsPoints);
        UnityEngine.PlayerPrefs.SetFloat("Player_ReloadTime", ReloadTime);
        UnityEngine.PlayerPrefs.SetFloat("Player_MoveSpeed", MoveSpeed);
        UnityEngine.PlayerPrefs.SetFloat("Player_CriticalHitChance", CriticalHitChance);
        UnityEngine.PlayerPrefs.SetInt("Player_CurrentWeapon", CurrentWeapon.Id);
        UnityEngine.PlayerPrefs.SetInt("Player_BulletCount", BulletCount);
        UnityEngine.PlayerPrefs.SetInt("Player_MaxBulletCount", MaxBulletCount);
        UnityEngine.PlayerPrefs.SetInt("Player_MedecineCount", MedecineCount);
        UnityEngine.PlayerPrefs.SetString("Player_LastBonusTime", LastBonusTime.ToString("yyyy-MM-dd HH:mm:ss"));


        UnityEngine.PlayerPrefs.SetInt("Player_CompletedLevelsCount", CompletedLevelsCount);

        

        var builder = new StringBuilder();
        foreach (var weapon in WeaponStates)
        {
            // For example, weapon id 2 at level 3 and available is written as "2<:>3<:>True!".
            // bool.ToString produces "True", which bool.Parse in Load accepts.
            builder.AppendFormat("{0}<:>{1}<:>{2}!", weapon.Information.Id, weapon.Level,
                                 weapon.Available);
        }
        UnityEngine.PlayerPrefs.SetString("Player_WeaponStates", builder.ToString());

        builder = new StringBuilder();
        foreach (var buff in BuffStates)
        {
            builder.AppendFormat("{0}<:>{1}!", buff.Information.Id,
                                buff.BuffTime.ToString("yyyy-MM-dd HH:mm:ss"));
        }
        UnityEngine.PlayerPrefs.SetString("Player_BuffStates", builder.ToString());

        builder = new StringBuilder();
        foreach (var level in AvialebleLevels)
        {
            builder.AppendFormat("{0}<:>{1}!", level.Id, level.Type);
        }
        UnityEngine.PlayerPrefs.SetString("Player_AvialebleLevel", builder.ToString());

        if (forceWrite)
            UnityEngine.PlayerPrefs.Save();
    }

    public void Load()
    {
        // A fresh install starts with 100 health, 1000 money, 65 gems, level 1, 1000 bullets out
        // of a maximum of 3000, and 3 medicines.
        Health = UnityEngine.PlayerPrefs.GetInt("Player_Health", 100);
        Money = UnityEngine.PlayerPrefs.GetInt("Player_Money", 1000);
        Gem = UnityEngine.PlayerPrefs.GetInt("Player_Gem", 65);
        Level = UnityEngine.PlayerPrefs.GetInt("Player_Level", 1);
        ExpPoints = UnityEngine.PlayerPrefs.GetInt("Player_ExpPoints", 0);
        TalentsPoints = UnityEngine.PlayerPrefs.GetInt("Player_TalentsPoints", 0);
        ReloadTime = UnityEngine.PlayerPrefs.GetFloat("Player_ReloadTime", 3);
        MoveSpeed = UnityEngine.PlayerPrefs.GetFloat("Player_MoveSpeed", 5);
        CriticalHitChance = UnityEngine.PlayerPrefs.GetFloat("Player_CriticalHitChance", 0.03f);
        BulletCount = UnityEngine.PlayerPrefs.GetInt("Player_BulletCount", 1000);
        MaxBulletCount = UnityEngine.PlayerPrefs.GetInt("Player_MaxBulletCount", 3000);
        MedecineCount = UnityEngine.PlayerPrefs.GetInt("Player_MedecineCount", 3);

        var curentWeaponLoadedId = UnityEngine.PlayerPrefs.GetInt("Player_CurrentWeapon", 1);
        // This first looks up the catalog entry for the saved weapon id, which is 1 by default.
        // The result is null if no weapon has that id. It is replaced below when a saved state
        // exists for that id.
        CurrentWeapon = WeaponInformation.Weapons.FirstOrDefault((a) => { return a.Id == curentWeaponLoadedId; });

        CompletedLevelsCount = UnityEngine.PlayerPrefs.GetInt("Player_CompletedLevelsCount", 0);

        // RemoveEmptyEntries drops the empty piece after the final "!", so "1<:>2<:>True!" yields
        // one entry, and an empty saved string yields none.
        var weaponInformations =
           UnityEngine.PlayerPrefs.GetString("Player_WeaponStates", string.Empty).Split(new[] { "!" },
                                                                                        StringSplitOptions.RemoveEmptyEntries);
        WeaponStates = new List<WeaponState>();
        foreach (var weapon in weaponInformations)
        {
            var info = weapon.Split(new[] { "<:>" }, StringSplitOptions.RemoveEmptyEntries);
            WeaponStates.Add(new WeaponState
                {
                    Information = WeaponInformation.Weapons.FirstOrDefault((w) => { return w.Id.ToString() == info[0]; }),
                    Level = int.Parse(info[1]),
                    Available = bool.Parse(info[2])
                });
        }

        // With no saved weapon states, as on a fresh install, one state is created for the current
        // weapon id at level 1 and marked available, so the list is never empty after Load.
        if (WeaponStates.Count == 0)
        {
            WeaponStates.Add(
                new WeaponState
                    {
                        Information = WeaponInformation.Weapons.FirstOrDefault((c) => { return c.Id == curentWeaponLoadedId; }),
                        Level = 1,
                        Available = true
                    });
        }
        // When a state exists for the saved weapon id, CurrentWeapon becomes the information for
        // that state's level instead of the base catalog entry.
        var currentState = WeaponStates.FirstOrDefault((w) => { return w.Information.Id == curentWeaponLoadedId; });
        if (currentState != null)
        {
            CurrentWeapon = currentState.GetLevelInformation(currentState.Level);
        }

        var buffStates =
           UnityEngine.PlayerPrefs.GetString("Player_BuffStates", string.Empty).Split(new[] { "!" },
                                                                                        StringSplitOptions.RemoveEmptyEntries);
        BuffStates = new List<BuffState>();
        foreach (var buff in buffStates)
        {
            // info[0] is the buff id, and info[1] is the time, parsed with the same format that
            // Save writes. AllowWhiteSpaces also accepts surrounding spaces.
            var info = buff.Split(new[] { "<:>" }, StringSplitOptions.None);

            BuffStates.Add(new BuffState
                {
                    Information = BuffInformation.Buffs.FirstOrDefault((b) => { return b.Id.ToString() == info[0]; }),
                    BuffTime =
                        DateTime.ParseExact(
                                            info[1], "yyyy-MM-dd HH:mm:ss", null, DateTimeStyles.AllowWhiteSpaces)
                });
        }

        var levels =
            UnityEngine.PlayerPrefs.GetString("Player_AvialebleLevel", string.Empty).
                Split(new[] { "!" }, StringSplitOptions.RemoveEmptyEntries);
        AvialebleLevels = new List<LevelInformation>();
        foreach (string level in levels)
        {
            string[] levelInfo = level.Split(new[] { "<:>" }, StringSplitOptions.None);
            AvialebleLevels.Add(
                                new LevelInformation { Id = int.Parse(levelInfo[0]), Type = int.Parse(levelInfo[1]) });
        }

        // On the first run the key is absent, so the bonus clock starts at the current time, and
        // the first gift can come only a day later. That time stays in memory until the next Save.
        if (UnityEngine.PlayerPrefs.HasKey("Player_LastBonusTime"))
        {
            LastBonusTime = DateTime.ParseExact(UnityEngine.PlayerPrefs.GetString("Player_LastBonusTime"),
                                                "yyyy-MM-dd HH:mm:ss", null, DateTimeStyles.AllowWhiteSpaces);
            UnityEngine.Debug.Log(LastBonusTime);
            CheckGift();
        }
        else
        {
            LastBonusTime = DateTime.Now;
            SetNotification();
        }
    }

    public void CheckGift()
    {
        // new TimeSpan(1, 0, 0, 0) is one day. For example, if the last bonus was at 10:00
        // yesterday, any load from 10:00 today onward grants 1000 money.
        if (DateTime.Now - LastBonusTime >= new TimeSpan(1, 0, 0, 0))
        {
            Money += 1000;
            // Load can run before any status bar exists, so the message is shown only when one is
            // present.
            if (StatusBar.SharedBar != null)
                StatusBar.SharedBar.ShowBar(
                                            BarStatus.Success,
                                            LanguageManager.GetText("_youReceiveFreeGems"),
                                            3);
            // The new time and the added money are saved at once, so restarting the game does not
            // grant the bonus a second time.
            LastBonusTime = DateTime.Now;

            SetNotification();

            Save();
        }
    }

    /// <summary>
    /// Adds the points earned within the current level to the threshold of that level. For example,
    /// Level 2 with 500 ExpPoints gives 4000 + 500 = 4500.
    /// </summary>
    public int CurrentExperience()
    {
        int result = ExperienceToLevel(Level);
        result += ExpPoints;
        return result;
    }

    /// <summary>
    /// Subtracts ExpPoints from the threshold of Level + 1. For example, Level 2 with 500 ExpPoints
    /// gives 11000 - 500 = 10500.
    /// </summary>
    public int ExperienceToNextLevel()
    {
        int nextLevel = Level + 1;
        int nextLevelExperiance = ExperienceToLevel(nextLevel);
        return nextLevelExperiance - ExpPoints;
    }

    /// <summary>
    /// The threshold is E(n) = 2 * E(n - 1) + 1000 * n, with E(0) = 0, which gives 1000, 4000 and
    /// 11000 for levels 1 to 3. The recursion is as deep as the level, so level must be 0 or more;
    /// a negative value never reaches the base case.
    /// </summary>
    public int ExperienceToLevel(int level)
    {
        if (level == 0)
        {
            return 0;
        }

        return ExperienceToLevel(level - 1) * 2 + 1000 * level;
    }

    private void SetNotification()
    {
       
    }

    public void ClearNotification()
    {
        
    }
}
