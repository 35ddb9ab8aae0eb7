/*
 * Writes a message under a scope at two severities, then writes two more through a cache that is
 * opened, filled and flushed in that order.
 */
using System;
using TorreVan.Logging;

namespace TorreVanLoggingExample
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: TorreVanLoggingExample <scope> <message>");
                return 2;
            }
            string scope = args[0], message = args[1];
            Logger.Write(message + " (Error)", scope, LogSeverity.Error);
            // below the minimum severity (InfoImportant): not written
            Logger.Write(message + " (InfoUnimportant)", scope, LogSeverity.InfoUnimportant);

            // The Guid returned here ties the next writes to this cache, and it must be passed to
            // EndAndFlushCache to end it.
            Guid cache = Logger.BeginCache(scope);
            Logger.Write(message + " (cached InfoUnimportant)", LogSeverity.InfoUnimportant, cache);
            Logger.Write(message + " (cached Warn)", LogSeverity.Warn, cache);
            Logger.EndAndFlushCache(cache);
            return 0;
        }
    }
}
