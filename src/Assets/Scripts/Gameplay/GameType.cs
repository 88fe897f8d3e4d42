/*
 * Lists the five game type values, from Survive through Unlimited.
 */
namespace Assets.Scripts.Gameplay
{
	public enum GameType
	{
		Survive,
		KillAll,
		KillAllTime,
		CollectItemsTime,
		Unlimited
	}
}
