/// <summary>
/// One enemy group of a level: its prefab, count, wave number, and speed, damage and health
/// multipliers.
/// </summary>
public class EnemyLevelQueue
{
    public string PrefabName { get; set; }
    public int Count { get; set; }
    public int WaveNumber { get; set; }
    public float SpeedMultipler { get; set; }
    public float DamageMultipler { get; set; }
    public float HealthMultipler { get; set; }
}
