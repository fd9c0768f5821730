class Program
{
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    static void Main(string[] args)
    {
        // Disposed when Main returns, so only after Run has returned.
        using var game = new Project1.Game1();
        game.Run();
    }
}
