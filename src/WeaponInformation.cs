using UnityEngine;

/// <summary>
/// A weapon of the shop. Name equals the level's weapon prefab name. Speed is the pause between
/// shots in seconds, Accuracy is 0..1 and CriticalHitDamage multiplies a critical hit.
/// </summary>
public class WeaponInformation
{
    public static readonly WeaponInformation[] Weapons =
    {
        new WeaponInformation { Id = 1, Name = "Rifle", Description = "A plain rifle", Damage = 10, Speed = 0.2f, Accuracy = 0.85f, CriticalHitDamage = 1.5f, Price = 0, UnlockPrice = 0, UpgradePrice = 500, RequiredLevel = 1 },
        new WeaponInformation { Id = 2, Name = "Carbine", Description = "Light and quick", Damage = 12, Speed = 0.18f, Accuracy = 0.88f, CriticalHitDamage = 1.6f, Price = 3000, UnlockPrice = 10, UpgradePrice = 800, RequiredLevel = 2 },
        new WeaponInformation { Id = 3, Name = "Shotgun", Description = "Slow and heavy", Damage = 30, Speed = 0.5f, Accuracy = 0.7f, CriticalHitDamage = 1.8f, Price = 6000, UnlockPrice = 20, UpgradePrice = 1200, RequiredLevel = 4 },
        new WeaponInformation { Id = 4, Name = "MachineGun", Description = "Keeps firing", Damage = 14, Speed = 0.1f, Accuracy = 0.8f, CriticalHitDamage = 1.6f, Price = 12000, UnlockPrice = 35, UpgradePrice = 2000, RequiredLevel = 6 },
        new WeaponInformation { Id = 5, Name = "SniperRifle", Description = "One shot, one kill", Damage = 45, Speed = 0.8f, Accuracy = 0.98f, CriticalHitDamage = 2.5f, Price = 20000, UnlockPrice = 50, UpgradePrice = 3000, RequiredLevel = 8 },
        new WeaponInformation { Id = 6, Name = "AssaultRifle", Description = "Fast and precise", Damage = 20, Speed = 0.12f, Accuracy = 0.9f, CriticalHitDamage = 2.0f, Price = 35000, UnlockPrice = 75, UpgradePrice = 4500, RequiredLevel = 10 },
        new WeaponInformation { Id = 7, Name = "Minigun", Description = "A wall of lead", Damage = 18, Speed = 0.06f, Accuracy = 0.75f, CriticalHitDamage = 2.0f, Price = 60000, UnlockPrice = 100, UpgradePrice = 6000, RequiredLevel = 13 },
    };

    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public float Damage { get; set; }
    public float Speed { get; set; }
    public float Accuracy { get; set; }
    public float CriticalHitDamage { get; set; }
    public int Price { get; set; }
    public int UnlockPrice { get; set; }
    public int UpgradePrice { get; set; }
    public int RequiredLevel { get; set; }
}

/// <summary>
/// A weapon the player has unlocked (Available false) or bought (Available true), with its level.
/// </summary>
public class WeaponState
{
    public WeaponInformation Information { get; set; }
    public int Level { get; set; }
    public bool Available { get; set; }

    /// <summary>
    /// A new copy of Information at the level: level 0 is the catalogue values, each level adds
    /// 10% damage, 0.01 accuracy (up to 1), 0.05 critical multiplier and 5% fire rate; the
    /// upgrade price is the base price times level + 1.
    /// </summary>
    public WeaponInformation GetLevelInformation(int level)
    {
        var b = Information;
        return new WeaponInformation
        {
            Id = b.Id,
            Name = b.Name,
            Description = b.Description,
            Damage = b.Damage * (1 + 0.1f * level),
            Speed = b.Speed / (1 + 0.05f * level),
            Accuracy = Mathf.Min(1f, b.Accuracy + 0.01f * level),
            CriticalHitDamage = b.CriticalHitDamage + 0.05f * level,
            Price = b.Price,
            UnlockPrice = b.UnlockPrice,
            UpgradePrice = b.UpgradePrice * (level + 1),
            RequiredLevel = b.RequiredLevel
        };
    }
}
