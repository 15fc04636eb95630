namespace AngryBarry
{
#if WINDOWS || XBOX
    static class Program
    {
        static void Main(string[] args)
        {
            using (TelneRia.Engine.Engine game = new TelneRia.Engine.Engine())
            {                
                game.Run();
            }
        }
    }
#endif
}
