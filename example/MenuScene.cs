// The Menu scene (being written).
namespace Example
{
    public static class MenuScene
    {
        public static void Build()
        {
        }
    }
}
