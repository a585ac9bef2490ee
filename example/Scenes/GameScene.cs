namespace Example
{
    /// <summary>The five stages.</summary>
    public static class GameScene
    {
        public static void Setup()
        {
            Scenes.MainCamera();
        }
    }
}
