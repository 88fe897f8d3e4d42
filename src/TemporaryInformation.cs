using System;
using Assets.Scripts.Gameplay;

/// <summary>
/// Per-run state shared between scenes: what the menu picked and what the level earned.
/// </summary>
public class TemporaryInformation
{
    private static TemporaryInformation _sharedInformation;

    public static TemporaryInformation SharedInformation
    {
        get
        {
            if (_sharedInformation == null)
            {
                _sharedInformation = new TemporaryInformation();
            }
            return _sharedInformation;
        }
    }

    public int MoneyProfit { get; set; }

    public int ExperienceProfit { get; set; }

    public GameType GameType { get; set; }

    public int DificultLevel { get; set; }

    public float Accuracy { get; set; }

    public int HitCount { get; set; }

    public int ShootsCount { get; set; }

    public TimeSpan TimeToLevel { get; set; }

    public int EnemyKilled { get; set; }

    public bool CompleteWindowShow { get; set; }

    public bool Victory { get; set; }

    public string TargetLevelName { get; set; }

    /// <summary>
    /// True when the menu picked the insane level, which is no map of the day.
    /// </summary>
    public bool InsaneLevel { get; set; }
}
