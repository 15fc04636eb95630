// Stand-in for the XNA Framework 3.1, not the library: Thread.SetProcessorAffinity is an Xbox 360
// member; here it picks no hardware thread and does nothing.
namespace System.Threading
{
    public static class ThreadExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, int[] processorIds)
        {
        }
    }
}
