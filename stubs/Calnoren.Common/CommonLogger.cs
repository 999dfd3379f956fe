// Stand-in for the shared Calnoren.Common library, written from what this layer uses of it:
// each entry is appended to Logs/yyyy-MM-dd.log beside the calling program.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using static Calnoren.Common.Helper.EnumHelper;

namespace Calnoren.Common
{
    public static class CommonLogger
    {
        private static readonly SemaphoreSlim writeLock = new SemaphoreSlim(1, 1);

        public static async Task LogAsync(DateTime time, LogLevel level, string message)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Logs");
            var line = $"{time:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{Environment.NewLine}";
            await writeLock.WaitAsync();
            try
            {
                Directory.CreateDirectory(folder);
                await File.AppendAllTextAsync(Path.Combine(folder, $"{time:yyyy-MM-dd}.log"), line);
            }
            finally
            {
                writeLock.Release();
            }
        }
    }
}
