// The start: does the engine's part and starts the game (see README).
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
