/*
 * Spawn location data: the offset range and busy flags that SpawnerScript reads and counts down.
 */
using Assets.Scripts.Gameplay;
using UnityEngine;

public class SpawnPoint : BaseGameObject
{
    public bool  IsBusy;
    public float SpawnRange;
    public float BusyTime;
    public bool IsCountdown;
}
