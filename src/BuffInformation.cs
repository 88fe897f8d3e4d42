using System;

/// <summary>
/// A buff of the shop. Type is what GameplayController.SetBuff changes: 0 profit x1.5, 1 accuracy,
/// 2 damage, 3 critical chance, 4 move speed (Bonus percent), 5 pickups x2. Price below zero is
/// in gems, above zero in coins.
/// </summary>
public class BuffInformation
{
    public static readonly BuffInformation[] Buffs =
    {
        new BuffInformation { Id = 0, Type = 0, Name = "Profit", Description = "Level profit x1.5", Bonus = 50, Price = -1, ActiveTime = TimeSpan.FromHours(1), ActiveTimeString = "1 h" },
        new BuffInformation { Id = 1, Type = 1, Name = "Accuracy", Description = "Accuracy +10%", Bonus = 10, Price = 1000, ActiveTime = TimeSpan.FromHours(1), ActiveTimeString = "1 h" },
        new BuffInformation { Id = 2, Type = 2, Name = "Damage", Description = "Damage +20%", Bonus = 20, Price = -1, ActiveTime = TimeSpan.FromHours(1), ActiveTimeString = "1 h" },
        new BuffInformation { Id = 3, Type = 3, Name = "Critical", Description = "Critical chance +50%", Bonus = 50, Price = 1000, ActiveTime = TimeSpan.FromHours(1), ActiveTimeString = "1 h" },
        new BuffInformation { Id = 4, Type = 4, Name = "Speed", Description = "Move speed +15%", Bonus = 15, Price = 1000, ActiveTime = TimeSpan.FromHours(1), ActiveTimeString = "1 h" },
        new BuffInformation { Id = 5, Type = 5, Name = "Pickups", Description = "Pickups x2", Bonus = 100, Price = -1, ActiveTime = TimeSpan.FromHours(1), ActiveTimeString = "1 h" },
    };

    public int Id { get; set; }
    public int Type { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public float Bonus { get; set; }
    public int Price { get; set; }
    public TimeSpan ActiveTime { get; set; }
    public string ActiveTimeString { get; set; }
}

/// <summary>
/// A bought buff: it runs for Information.ActiveTime from BuffTime.
/// </summary>
public class BuffState
{
    public BuffInformation Information { get; set; }
    public DateTime BuffTime { get; set; }

    /// <summary>
    /// Time left, never negative.
    /// </summary>
    public TimeSpan TimesUp
    {
        get
        {
            var left = BuffTime + Information.ActiveTime - DateTime.Now;
            return left > TimeSpan.Zero ? left : TimeSpan.Zero;
        }
    }

    public bool IsTimesUp
    {
        get { return TimesUp <= TimeSpan.Zero; }
    }
}
