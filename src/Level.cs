/*
 * Plain data for a generated level: its time limit, game type, completion and per-kill rewards,
 * enemy queue and total enemy count.
 */
using System;
using System.Collections.Generic;
using Object = System.Object;

public class Level
{
    public TimeSpan LevelTime { get; set; }
    public Assets.Scripts.Gameplay.GameType GameType { get; set; }
    public int MoneyProfit { get; set; }
    public int ExperienceProfit { get; set; }
    public float ExperienceMultipler { get; set; }
    public float MoneyMultipler { get; set; }

    public List<EnemyLevelQueue> Queue { get; set; }
    public int TotalEnemyCount { get; set; }
}
