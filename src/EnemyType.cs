/// <summary>
/// Lists the ten enemy kinds as distinct EnemyType values.
/// </summary>
public enum EnemyType
{
	Werewolf,
	Sceleton,
	Zombie,
	Ghost,
	Dragon,
	Orc,
	Mummy,
	UFO,
	Alien1,
	Alien2
}
