// An example game for PewEngine, with placeholder art made in code.
namespace PewEngine.Example
{
    public static class Program
    {
        public static void Main()
        {
            using (var game = new ExampleGame())
            {
                game.Run();
            }
        }
    }
}
