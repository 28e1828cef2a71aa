#region Using Statements
#endregion

/// <summary>
/// The main class.
/// </summary>
static class Program
{
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    static void Main()
    {
        // The using block disposes the game once Run returns.
        using (ShatterGame.ShatterGame game = new ShatterGame.ShatterGame())
        {
            game.Run();
        }
    }
}
