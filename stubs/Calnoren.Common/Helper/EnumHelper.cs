// Stand-in for the shared Calnoren.Common library, written from what this layer uses of it.
namespace Calnoren.Common.Helper
{
    public static class EnumHelper
    {
        public enum LogLevel
        {
            Debug,
            Info,
            Warn,
            Error,
        }
    }
}
