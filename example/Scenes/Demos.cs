namespace Example
{
    /// <summary>The demo scenes of the reusable parts.</summary>
    public static class Demos
    {
        public static void Register()
        {
        }
    }
}
