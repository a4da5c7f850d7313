// Stand-in for the XNA Framework 3.1: the Xbox 360 thread affinity call, which does nothing here.
namespace System.Threading
{
    public static class ThreadAffinityExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, int[] hardwareThreads) { }
    }
}
