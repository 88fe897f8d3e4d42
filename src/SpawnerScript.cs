/*
 * Turns level queue entries into spawned enemies, ammo bonuses and targets. It pulls objects from
 * the shared ObjectsCache and places them at random offsets around SpawnPoints. Each spawn runs as
 * a coroutine that polls once a second until a spawn point is free and, for enemies, until the
 * on-level cap allows it. Points stay busy after use, and FixedUpdate counts down BusyTime on
 * enemy and bonus points that have IsCountdown set, freeing them at zero. The information classes
 * carry per-spawn settings, and ListExtension shuffles the spawn order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Enemy;
using UnityEngine;

public class EnemySpawnInformation
{
    public string PrefabName
    {
        get;
        set;
    }

    /// <summary>
    /// Мультипликатор скорости
    /// </summary>
    public float SpeedMultipler
    {
        get;
        set;
    }

    /// <summary>
    /// Мультипликатор дамага
    /// </summary>
    public float DamageMultipler
    {
        get;
        set;
    }

    public float HealthMultipler
    {
        get;
        set;
    }

    /// <summary>
    /// Время, в которое точка перезаряжается
    /// </summary>
    public float BusyTime
    {
        get;
        set;
    }
}

public class BonusSpawnInformation
{
    public string PrefabName
    {
        get;
        set;
    }

    /// <summary>
    /// Сколько патронов добавляется при бонусе
    /// </summary>
    public int Bonus
    {
        get;
        set;
    }

    /// <summary>
    /// Время, в которое точка перезаряжается
    /// </summary>
    public float BusyTime
    {
        get;
        set;
    }
}

public class TargetSpawnInformation
{
    public string PrefabName
    {
        get;
        set;
    }
}

public class SpawnerScript : MonoBehaviour
{
    /// <summary>
    /// Points at the instance whose Awake ran last.
    /// </summary>
    public static SpawnerScript SharedSpawnerScript;

    /// <summary>
    /// Префаб врага
    /// </summary>
    public GameObject[] Prefabs;

    /// <summary>
    /// Максимально возможное количество объектов на уровне
    /// </summary>
    public int MaximumEnemiesOnLevel = 3;

    /// <summary>
    /// Counts spawns that passed the cap check in SpawnEnemy and have not yet been reported dead
    /// through EnemyDie. It is compared against MaximumEnemiesOnLevel.
    /// </summary>
    private int _currentEnemiesOnLevel;

    /// <summary>
    /// Спавн врагов
    /// </summary>
    public SpawnPoint[] EnemySpawnPoints;

    /// <summary>
    /// Спавн бонусов
    /// </summary>
    public SpawnPoint[] BonusSpawnPoints;

    /// <summary>
    /// Спавн цели
    /// </summary>
    public SpawnPoint[] TargetSpawnPoint;

    public void Awake()
    {
        SharedSpawnerScript = this;
    }

    public void Start()
    {
        // Arrays bind to the IList overload, so the target points are shuffled in place.
        // SpawnTarget's search for a free point therefore starts from a random one.
        TargetSpawnPoint.Shuffle();

        foreach (var prefab in Prefabs)
        {
            // Pre-creates three pooled copies of each prefab under its name, the same key the
            // spawn methods later ask the cache for.
            var createdObjects = ObjectsCache.SharedObjectsCache.InitObjects(prefab, prefab.name, 3);
            foreach (var o in createdObjects)
            {
                var controller = o.GetComponent<BaseAIEnemyController>();
                if (controller != null)
                    controller.Precache();
            }
        }
    }

    public int SpawnWave(Level level, int waveNumber)
    {
        // Expands every queue entry of this wave into Count single spawns, each with a spawn-point
        // BusyTime of 20.
        var waveEnemies = level.Queue.Where(l => l.WaveNumber == waveNumber);

        var informations = new List<EnemySpawnInformation>();
        foreach (var enemies in waveEnemies)
        {
            for (var i = 0; i < enemies.Count; i++)
            {
                var information = new EnemySpawnInformation();
                information.BusyTime = 20;
                information.PrefabName = enemies.PrefabName;
                information.HealthMultipler = enemies.HealthMultipler;
                information.DamageMultipler = enemies.DamageMultipler;
                information.SpeedMultipler = enemies.SpeedMultipler;
                informations.Add(information);
            }
        }

        // Shuffling mixes the enemy types, so the cap does not let them out grouped by type.
        informations.Shuffle();

        foreach (var information in informations)
        {
            StartCoroutine(SpawnEnemy(information));
        }

        // Returns the number queued, not the number spawned yet. The caller waits for this many
        // deaths before asking for the next wave, and 0 means the wave number had no entries.
        return informations.Count;
    }

    public IEnumerator SpawnEnemy(EnemySpawnInformation spawnInformation)
    {
        // The slot is taken before a free point is found, so a spawn that is still waiting for a
        // point already counts toward the cap.
        while (_currentEnemiesOnLevel >= MaximumEnemiesOnLevel)
        {
            yield return new WaitForSeconds(1);
        }
        _currentEnemiesOnLevel++;
        // Takes the first free point in array order and rechecks once a second until one is free.
        var point = EnemySpawnPoints.FirstOrDefault(p => !p.IsBusy);
        while (point == null)
        {
            point = EnemySpawnPoints.FirstOrDefault(p => !p.IsBusy);
            if (point != null)
            {
                break;
            }

            yield return new WaitForSeconds(1.0f);
        }

        point.BusyTime = spawnInformation.BusyTime;
        // Enemy points are marked busy without setting IsCountdown, so FixedUpdate frees them only
        // once IsCountdown becomes true.
        point.IsBusy = true;
        // Picks a random horizontal offset within SpawnRange of the point: the unit-sphere sample
        // is scaled, then its height is dropped.
        var vec = Random.insideUnitSphere * point.SpawnRange;
        vec.y = 0;

        // Prefabs are matched by name, so their names must equal the PrefabName values, which the
        // generator builds from EnemyType names.
        var pr  = Prefabs.FirstOrDefault(p => p.name == spawnInformation.PrefabName);

        var obj = ObjectsCache.SharedObjectsCache.GetGameObject(pr, point.CachedTransform.position + vec, pr.name);
        var controller = obj.GetComponent<BaseAIEnemyController>();
        // Reset passes the speed, damage and health multipliers to the enemy's controller.
        controller.Reset(spawnInformation);
    }

    public void EnemyDie()
    {
        _currentEnemiesOnLevel--;
    }

    public IEnumerator SpawnBonus(BonusSpawnInformation spawnInformation)
    {
        var point = BonusSpawnPoints.FirstOrDefault(p => !p.IsBusy);
        while (point == null)
        {
            point = BonusSpawnPoints.FirstOrDefault(p => !p.IsBusy);
            if (point != null)
            {
                break;
            }

            yield return new WaitForSeconds(1.0f);
        }

        point.BusyTime = spawnInformation.BusyTime;
        point.IsBusy = true;
        // A new bonus stops any countdown, so the point stays taken until IsCountdown is set
        // again. The bonus object receives the point and its ammo amount.
        point.IsCountdown = false;
        var vec = Random.insideUnitSphere * point.SpawnRange;
        vec.y = 0;

        var pr  = Prefabs.FirstOrDefault(p => p.name == spawnInformation.PrefabName);

        var obj = ObjectsCache.SharedObjectsCache.GetGameObject(pr, point.CachedTransform.position + vec, pr.name);
        var ob = obj.GetComponent<BaseBonusObject>();
        ob.Bonus = spawnInformation.Bonus;
        ob.Point = point;
    }

    public IEnumerator SpawnTarget(TargetSpawnInformation spawnInformation)
    {
        var point = TargetSpawnPoint.FirstOrDefault(p => !p.IsBusy);
        while (point == null)
        {
            point = TargetSpawnPoint.FirstOrDefault(p => !p.IsBusy);
            if (point != null)
            {
                break;
            }

            yield return new WaitForSeconds(1.0f);
        }
        // Target points get no BusyTime, and FixedUpdate never counts them down.
        point.IsBusy = true;
        point.IsCountdown = false;
        var vec = Random.insideUnitSphere * point.SpawnRange;
        vec.y = 0;

        var pr  = Prefabs.FirstOrDefault(p => p.name == spawnInformation.PrefabName);

        var obj = ObjectsCache.SharedObjectsCache.GetGameObject(pr, point.CachedTransform.position + vec, pr.name);
        var ob = obj.GetComponent<TargetObject>();
        ob.Point = point;
    }

    /// <summary>
    /// Each fixed step subtracts the step length from BusyTime. Once counting, an enemy point with
    /// a BusyTime of 20 is freed after 20 seconds of game time.
    /// </summary>
    public void FixedUpdate()
    {
        foreach (var spawnPoint in EnemySpawnPoints)
        {
            if (spawnPoint.IsBusy && spawnPoint.IsCountdown)
            {
                spawnPoint.BusyTime -= Time.fixedDeltaTime;
                if (spawnPoint.BusyTime <= 0)
                {
                    spawnPoint.IsBusy = false;
                }
            }
        }

        foreach (var bonusSpawnPoint in BonusSpawnPoints)
        {
            if (bonusSpawnPoint.IsBusy && bonusSpawnPoint.IsCountdown)
            {
                bonusSpawnPoint.BusyTime -= Time.fixedDeltaTime;
                if (bonusSpawnPoint.BusyTime <= 0)
                {
                    bonusSpawnPoint.IsBusy = false;
                }
            }
        }
    }
}

public static class ListExtension
{
    /// <summary>
    /// Fisher–Yates shuffle in place. Walking n down from the end, each slot swaps with a random
    /// index from 0 to n inclusive. Lists of zero or one item are left unchanged.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        var rnd = new System.Random();
        var n   = list.Count;

        while (n > 1)
        {
            n--;
            var k     = rnd.Next(n + 1);
            var value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    /// <summary>
    /// Returns the items shuffled into a new list; the source is left as it is.
    /// </summary>
    public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> items)
    {
        var list = new List<T>(items);
        list.Shuffle();
        return list;
    }
}
