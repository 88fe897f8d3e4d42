/*
 * Builds a Level from a game type and a difficulty: per-kill and flat rewards, a time limit, and a
 * queue of enemy groups, each tagged with a wave number. The enemy mix follows a normal curve over
 * the ten enemy types, centred on a type picked from the difficulty and widened as the difficulty
 * grows. A first pass sums the curve's counts so that a second pass can rescale them to about the
 * wanted maximum. Each type's count is then cut into waves of startSize, which
 * SpawnerScript.SpawnWave later reads by wave number.
 */
using System.Collections.Generic;
using Assets.Scripts.Gameplay;
using UnityEngine;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class LevelGenerator
{
    readonly GameType GameType;
    readonly int       Dificult;

    public LevelGenerator(GameType gameType, int dificult)
    {
        GameType = gameType;
        Dificult = dificult;
    }

    /// <summary>
    /// Collect-items levels reuse the survive layout, and timed kill-all levels reuse the kill-all
    /// layout. The returned Level carries the generator's GameType, not the requested one. Any
    /// other type gets an empty Level.
    /// </summary>
    public Level GenerateLevel()
    {
        switch (GameType)
        {
            case GameType.Survive:
                return GenerateSurviveLevel();
            case GameType.KillAll:
                return GenerateKillAllLevel();
            case GameType.KillAllTime:
                return GenerateKillAllLevel();
            case GameType.CollectItemsTime:
                return GenerateSurviveLevel();
            default:
                return new Level();
        }
    }

    private Level GenerateSurviveLevel()
    {
        var stopwatch = new Stopwatch();
        stopwatch.Start();

        var level = new Level();
        // The time limit grows one second per difficulty point, so difficulty 0 gives 121 seconds.
        level.LevelTime = TimeSpan.FromSeconds(120 + Dificult + 1);
        level.GameType = GameType.Survive;

        // Flat completion rewards. At difficulty 6 the root is 4, which gives 300 money and 450
        // experience.
        level.MoneyProfit = (int)(Math.Sqrt(Dificult + 10f) * 50 +
                                   100);

        level.ExperienceProfit = (int)(Math.Sqrt(Dificult + 10f) * 100 +
                                        50);
        // Per-kill rewards, read by EnemyDead. Difficulty 0 gives 20 money and 10 experience, and
        // difficulty 4 gives 50 and 40.
        level.MoneyMultipler = (float)(Math.Sqrt(Dificult) * 15 + 20);
        level.ExperienceMultipler = (float)(Math.Sqrt(Dificult) * 15 + 10);

        level.Queue = new List<EnemyLevelQueue>();

        var total = 0f;

        var maximum = 200f;

        var startSize = 20;

        var waveMaximumCount = 0;

        // Integer division makes the curve's centre type 0 below difficulty 300, and 10 from 300
        // on, which is then clamped to 9, the last type.
        var mediana = Dificult / 300 * 10;

        if (mediana > 9)
        {
            mediana = 9;
        }

        // Spread of the curve: 0.4 at difficulty 0 and 2.8 at 50, capped at 6 from about
        // difficulty 273.
        var u = Mathf.Sqrt(Dificult / 50.0f) * 2.4f;
        u = u + 0.4f;
        if (u > 6)
        {
            u = 6;
        }


        var dictionary = new Dictionary<EnemyType, int>();

        // The first pass only needs the sum of the rounded counts, held in total.
        for (var i = 0; i < 10; i++)
        {
            var type = (EnemyType) i;
            var count = EnemiesCount(type, (EnemyType) mediana, maximum, u);
            dictionary.Add(type, count);
            total += count;

            var divisior = count / startSize;
            var remainder = count % startSize;
            if (divisior > waveMaximumCount)
            {
                waveMaximumCount = divisior;
                if (remainder != 0)
                    waveMaximumCount++;
            }
        }

        // Worked example at difficulty 0: the first pass gives 199 of type 0 and 9 of type 1, a
        // total of 208. So devider is about 0.96, and the second pass yields 192 and 8, exactly
        // 200.
        var devider = (maximum / total);
        var queuedCount = 0;
        for (var i = 0; i < 10; i++)
        {
            var type = (EnemyType) i;
            var count = EnemiesCount(type, (EnemyType)mediana, maximum * devider, u);
            if (count == 0)
            {
                continue;
            }

            // startSize only shrinks. Once a small type lowers it, every later type is also cut
            // into waves of that size.
            if (count < startSize)
            {
                startSize = count;
            }

            var divisior   = count / startSize;
            var remainder  = count % startSize;

            // Waves are numbered from the top down, with the remainder in the highest wave. With
            // 192 enemies and size 20, divisior is 9 and remainder is 12, so wave 9 gets 12 and
            // waves 8 to 0 get 20 each. With 8 enemies and size 8 the loop starts at divisior
            // minus 1, giving one full wave 0.
            for (var wave = remainder != 0 ? divisior : divisior - 1; wave >= 0; wave--)
            {
                var waveCount = startSize;
                if (wave == divisior)
                {
                    waveCount = remainder;
                }

                queuedCount += waveCount;

                // Health scales linearly up to difficulty 7, where both formulas give 20, and
                // quadratically above it. Difficulty 8 gives about 21.7.
                var healthMultipler = 18f * Dificult / 7f + 2f;

                if (Dificult > 7)
                {
                    healthMultipler = 14f * Dificult * Dificult / 345f + 382f * Dificult / 345f + 10.26087f;
                }

                // Damage is 10 plus the squared difficulty over 900, so 11 at difficulty 30.
                // Survive enemies get speed 3.
                level.Queue.Add(new EnemyLevelQueue
                {
                    PrefabName = type.ToString(),
                    WaveNumber = wave,
                    Count = waveCount,
                    SpeedMultipler = 3,
                    DamageMultipler = Dificult * Dificult / 900f + 10,
                    HealthMultipler = healthMultipler
                });
            }
        }

        stopwatch.Stop();

        return level;
    }

    private Level GenerateKillAllLevel()
    {
	   var stopwatch = new Stopwatch ();
	   stopwatch.Start ();

        var level = new Level();
        // Kill-all levels have a fixed 120 second limit.
        level.LevelTime = TimeSpan.FromSeconds(120);
        level.GameType = GameType.KillAll;

        level.MoneyProfit = (int)(Math.Sqrt(Dificult + 10f) * 50 +
                                   100);

        level.ExperienceProfit = (int)(Math.Sqrt(Dificult + 10f) * 100 +
                                        50);

        level.MoneyMultipler = (float)(Math.Sqrt(Dificult) * 15 + 20);
        level.ExperienceMultipler = (float)(Math.Sqrt(Dificult) * 15 + 10);

        level.Queue = new List<EnemyLevelQueue>();

        var total = 0f;

        // The target enemy total rises from 20 at difficulty 0 to the cap of 50, reached at
        // difficulty 100.
        var maximum = (Dificult / 100f) * 30f + 20f;
        if (maximum > 50)
        {
            maximum = 50;
        }

        // Groups are cut into waves of at most five, and the enemies get a speed multiplier of 1.
        var startSize = 5;

        var waveMaximumCount = 0;

        var mediana = Dificult / 300 * 10;

        if (mediana > 9)
        {
            mediana = 9;
        }

        var u = Mathf.Sqrt(Dificult / 50.0f) * 2.4f;
        u = u + 0.4f;

        if (u > 6)
        {
            u = 6;
        }


        var dictionary = new Dictionary<EnemyType, int>();

        for (var i = 0; i < 10; i++)
        {
            var type = (EnemyType) i;
            var count = EnemiesCount(type, (EnemyType) mediana, maximum, u);
            dictionary.Add(type, count);
            total += count;

            var divisior = count / startSize;
            var remainder = count % startSize;
            if (divisior > waveMaximumCount)
            {
                waveMaximumCount = divisior;
                if (remainder != 0)
                    waveMaximumCount++;
            }
        }

        var devider = (maximum / total);
        var queuedCount = 0;
        for (var i = 0; i < 10; i++)
        {
            var type = (EnemyType) i;
            var count = EnemiesCount(type, (EnemyType)mediana, maximum * devider, u);

            if (count == 0)
            {
                continue;
            }
            if (count < startSize)
            {
                startSize = count;
            }


            var divisior   = count / startSize;
            var remainder  = count % startSize;

            for (var wave = remainder != 0 ? divisior : divisior - 1; wave >= 0; wave--)
            {
                var waveCount = startSize;
                if (wave == divisior)
                {
                    waveCount = remainder;
                }

                queuedCount += waveCount;

                var healthMultipler = 18f * Dificult / 7f + 2f;
                if (Dificult > 7)
                {
                    healthMultipler = (14f * Dificult * Dificult) / 345f + (382f * Dificult) / 345f + 10.26087f;
                }
                

                Debug.Log(type.ToString());
                level.Queue.Add(new EnemyLevelQueue
                {
                    PrefabName = type.ToString(),
                    WaveNumber = wave,
                    Count = waveCount,
                    SpeedMultipler = 1,
                    DamageMultipler = Dificult * Dificult / 900f + 10,
                    HealthMultipler = healthMultipler
                });
            }
        }

        // Only kill-all levels record the queued total, which is the sum of all wave counts.
        level.TotalEnemyCount = queuedCount;

        Debug.Log(queuedCount);

        stopwatch.Stop();
        Debug.Log(stopwatch.Elapsed.ToString());

        return level;
    }

    private int EnemiesCount(EnemyType currentType, EnemyType mediana, float maximum = 100.0f, float u = 2.25f)
        {
            // Evaluates the normal density with mean mediana and standard deviation u at the
            // type's index, times maximum, rounded half to even. For u 0.4 the peak is about
            // 0.997, so a maximum of 200 gives 199 at the centre type and 9 one type away.
            var count = (int) Math.Round( 1/(u * Math.Sqrt(2 * Math.PI)) * Math.Pow(Math.E, ((-1) * Math.Pow(((int)currentType - (int)mediana), 2.0f)) / (2 * Math.Pow(u, 2d)))  * maximum);
            return count;
        }
}
