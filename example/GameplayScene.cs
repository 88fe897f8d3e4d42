// The Gameplay scene (being written).
namespace Example
{
    public static class GameplayScene
    {
        public static void Build()
        {
        }
    }
}
