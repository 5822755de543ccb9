// Stand-in for the runtime of the code protection that release builds are wrapped with, which
// can't be had. An unprotected build has nothing to check or unpack, so both calls let the start
// go on.
namespace Protection
{
    public static class ModuleInitializer
    {
        public static void Initialize()
        {
        }
    }

    public static class StartupCheck
    {
        public static void Run()
        {
        }
    }
}
