/*
 * Checks that Logger writes to the event log under its AppName, drops entries below its minimum
 * severity, maps Fatal_Error to an Error entry, and can hold entries in a cache that is later
 * flushed or discarded. Each test marks its messages with a new Guid because entries from other
 * tests remain in the same log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using TorreVan.Logging;
using Xunit;

namespace TorreVan.Logging.Tests
{
    public class LoggerTests
    {
        /// <summary>
        /// Points Mono's event log at a new local directory before any test touches EventLog, so
        /// each run starts empty and needs no system log.
        /// </summary>
        static LoggerTests()
        {
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Path.GetTempPath(), "torrevan-eventlog-" + Guid.NewGuid().ToString("N")));
        }

        static string[] Entries()
        {
            // Returns no entries when the log has not been created.
            if (!EventLog.Exists(Logger.AppName)) return new string[0];
            using (var log = new EventLog(Logger.AppName))
                return log.Entries.Cast<EventLogEntry>().Select(e => e.Message).ToArray();
        }

        [Fact]
        public void WriteGoesToTheEventLogAboveTheMinimumSeverity()
        {
            string tag = Guid.NewGuid().ToString();
            Logger.Write("kept " + tag, "scope", LogSeverity.Error);
            Logger.Write("dropped " + tag, "scope", LogSeverity.InfoUnimportant);
            var entries = Entries();
            Assert.Contains(entries, e => e.Contains("kept " + tag) && e.Contains("-scope"));
            Assert.DoesNotContain(entries, e => e.Contains("dropped " + tag));
        }

        [Fact]
        public void FatalErrorsAreLoggedAsErrors()
        {
            string tag = Guid.NewGuid().ToString();
            Logger.Write("fatal " + tag, "scope", LogSeverity.Fatal_Error);
            using (var log = new EventLog(Logger.AppName))
                Assert.Equal(EventLogEntryType.Error, log.Entries.Cast<EventLogEntry>().Single(e => e.Message.Contains("fatal " + tag)).EntryType);
        }

        [Fact]
        public void CacheIsFlushedAtItsHighestSeverityOrDiscarded()
        {
            string tag = Guid.NewGuid().ToString();
            Guid flushed = Logger.BeginCache("cached");
            Logger.Write("low " + tag, LogSeverity.InfoUnimportant, flushed);
            Logger.Write("high " + tag, LogSeverity.Warn, flushed);
            Guid discarded = Logger.BeginCache("cached");
            Logger.Write("gone " + tag, LogSeverity.Error, discarded);
            // Nothing cached reaches the log before its cache ends.
            Assert.DoesNotContain(Entries(), e => e.Contains(tag));

            Logger.EndAndFlushCache(flushed);
            Logger.EndAndDiscardCache(discarded);
            Assert.False(Logger.CacheExists(flushed));
            var entries = Entries();
            // The flushed cache writes one entry holding both lines, so the InfoUnimportant line,
            // dropped when written alone, is kept under the Warn level.
            Assert.Contains(entries, e => e.Contains("low " + tag) && e.Contains("high " + tag));
            Assert.DoesNotContain(entries, e => e.Contains("gone " + tag));
        }
    }
}
