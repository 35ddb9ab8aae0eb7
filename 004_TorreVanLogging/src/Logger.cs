/*
 * Buffers log messages in Guid-keyed caches and writes them, or single messages, to the Windows
 * Application event log. BeginCache opens a cache. Each Write and WriteException overload ends in
 * the six-argument Write, which appends to an open cache without filtering, or else writes
 * straight to the event log when the severity reaches DefaultMinimumSeverity. Ending a cache
 * either drops it or flushes its text at the highest severity it saw. The shared static dictionary
 * is locked for every cache access.
 */
namespace TorreVan.Logging
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Simple class to abstract Logging to the event log
    /// </summary>
    public class Logger
    {
        public const string AppName = "Belnozo Encrypt";

        /// <summary>
        /// Messages below this severity are not written to the event log. Cached messages are
        /// checked against it only when flushed.
        /// </summary>
        public static LogSeverity DefaultMinimumSeverity = LogSeverity.InfoImportant;

        /// <summary>
        /// Key is the Guid handed out by BeginCache; every access locks on this dictionary.
        /// </summary>
        private static Dictionary<Guid, LogCache> Caches = new Dictionary<Guid, LogCache>();


        public delegate void WriteDelegate(string message, string scope);


        #region BeginCache / EndAndFlush / Write message / Write exception

        /// <summary>
        /// The returned Guid is what callers pass to Write to buffer messages. The cache starts at
        /// InfoUnimportant, so later messages can only raise its severity.
        /// </summary>
        public static Guid BeginCache(string scope)
        {
            lock (Caches)
            {
                Guid ret = Guid.NewGuid();
                Caches.Add(ret, new LogCache() { Created = DateTime.Now, scope = scope, MaximumSeverity = LogSeverity.InfoUnimportant });
                return ret;
            }
        }

        public static bool CacheExists(Guid CacheGuid)
        {
            lock (Caches)
            {
                if (Caches.ContainsKey(CacheGuid))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Ends a log cache and outputs it to the event log
        /// </summary>
        public static void EndAndFlushCache(Guid CacheGuid)
        {
            lock (Caches)
            {
                // Unknown or already ended Guids are ignored, so ending a cache twice does
                // nothing.
                if (Caches.ContainsKey(CacheGuid))
                {
                    LogCache cache = Caches[CacheGuid];

                    // The lock is held through the writes, so no other thread can append to or end
                    // this cache while it is being flushed.
                    string content = cache.CacheContent.ToString();

                    // Splits the text into entries of at most 20000 characters: 45000 characters
                    // become 20000, 20000 and 5000. Each entry is written at the cache's highest
                    // severity with no Guid, so the minimum filter applies to the whole cache. A
                    // cache that only reached InfoUnimportant writes nothing under the default
                    // minimum.
                    for (int i = 0; i < cache.CacheContent.Length; i += 20000)
                        Write(content.Substring(i, Math.Min(20000, content.Substring(i).Length)), cache.scope, cache.MaximumSeverity, null, false);

                    Caches.Remove(CacheGuid);
                }
            }
        }

        public static void EndAndDiscardCache(Guid CacheGuid)
        {
            lock (Caches)
            {
                if (Caches.ContainsKey(CacheGuid))
                {
                    Caches.Remove(CacheGuid);
                }
            }
        }

        public static void EndAndFlushAllCaches()
        {
            List<Guid> keys;
            // Keys are copied under the lock and flushed afterwards, because flushing removes
            // entries during the loop. A cache ended by another thread in between is skipped by
            // EndAndFlushCache.
            lock (Caches)
            {
                keys = new List<Guid>(Caches.Keys);
            }
            foreach (Guid key in keys)
            {
                EndAndFlushCache(key);
            }
        }

        #endregion

        #region Write

        public static void Write(string message, string scope, LogSeverity severity)
        {
            Write(message, scope, severity, null);
        }

        public static void Write(string message, LogSeverity severity, Guid CacheGuid)
        {
            Write(message, "", severity, CacheGuid);
        }

        public static void Write(string message, LogSeverity severity)
        {
            Write(message, severity, (Guid?)null);
        }

        public static void WriteException(Exception ex, string scope)
        {
            WriteException(ex, scope, LogSeverity.Error);
        }

        public static void WriteException(Exception ex, string scope, LogSeverity severity)
        {
            WriteException("", ex, scope, severity);
        }

        public static void WriteException(string additionalmessage, Exception ex, string scope, LogSeverity severity)
        {
            WriteException( additionalmessage, ex, scope, severity, null );
        }

        public static void WriteException(Exception ex, string scope, LogSeverity severity, Guid? CacheGuid)
        {
            WriteException("", ex, scope, severity, CacheGuid);
        }

        public static void WriteException( string additionalmessage, Exception ex, LogSeverity severity, Guid? CacheGuid )
        {
            WriteException(additionalmessage, ex, "", severity, CacheGuid);
        }

        public static void WriteException(string additionalmessage, Exception ex, string scope, LogSeverity severity, Guid? CacheGuid)
        {
            // Puts the exception type, message and stack trace on indented lines after the
            // optional text.
            Write(additionalmessage + "\r\n" +
                "   >> " + ex.GetType().Name + "\r\n" +
                "   >> " + ex.Message + "\r\n" +
                "   >> " + ex.StackTrace
                , scope, severity, CacheGuid);
        }

        public static void Write(string message, LogSeverity severity, Guid? CacheGuid)
        {
            Write(message, "", severity, CacheGuid, false);
        }
        public static void Write(string message, string scope, LogSeverity severity, Guid? CacheGuid)
        {
            Write(message, scope, severity, CacheGuid, true);
        }

        public static void Write(string message, string scope, LogSeverity severity, Guid? CacheGuid, bool sendEmail )
        {
            Write(message, scope, severity, CacheGuid, sendEmail, false);
        }

        public static void Write(string message, string scope, LogSeverity severity, Guid? CacheGuid, bool sendEmail, bool overrideTimeout)
        {
            LogSeverity minimumLogSeverity = DefaultMinimumSeverity;

            // A null or empty Guid, or one with no open cache, falls through to a direct event log
            // write.
            if (CacheGuid.HasValue && CacheGuid != Guid.Empty)
            {
                lock (Caches)
                {
                    LogCache cache;
                    if (Caches.TryGetValue(CacheGuid.Value, out cache))
                    {
                        // Cached messages skip the minimum-severity check here. Only the highest
                        // severity is tracked, and it later decides whether and how the whole
                        // cache is written.
                        cache.CacheContent.AppendLine(message);
                        if (severity > cache.MaximumSeverity)
                            cache.MaximumSeverity = severity;
                        return;
                    }
                }
            }

            {
                // Unknown (0) is below the default InfoImportant (2), so such messages are dropped
                // unless the minimum is lowered.
                if ( severity < minimumLogSeverity) return; 

                try
                {
                    if (!EventLog.SourceExists("Application"))
                        EventLog.CreateEventSource("Application", AppName);
                    EventLog.WriteEntry("Application", AppName + " -" + scope + "\r\n\r\n" + message, EntryTypeFromSeverity(severity));
                }
                catch (Exception ex)
                {
                    // Event log failures go to debug output and are not rethrown, so a failed
                    // write does not reach the caller.
                    Debug.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Returns the SHA-1 of the UTF-8 bytes as 40 uppercase hex digits, since BitConverter
        /// yields pairs like "A3-0F" and the dashes are removed.
        /// </summary>
        public static string CalculateSHA1(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            SHA1CryptoServiceProvider cryptoTransformSHA1 = new SHA1CryptoServiceProvider();
            string hash = BitConverter.ToString(cryptoTransformSHA1.ComputeHash(buffer)).Replace("-", "");

            return hash;
        }

        #endregion

        /// <summary>
        /// Unknown is shown as a Warning rather than Information.
        /// </summary>
        public static EventLogEntryType EntryTypeFromSeverity(LogSeverity severity)
        {
            switch (severity)
            {
                case LogSeverity.Fatal_Error:
                case LogSeverity.Error: return EventLogEntryType.Error; 
                case LogSeverity.InfoUnimportant:
                case LogSeverity.InfoImportant: return EventLogEntryType.Information; 
                case LogSeverity.Warn: 
                case LogSeverity.Unknown: return EventLogEntryType.Warning; 
                // Any other value is logged as Information.
                default: return EventLogEntryType.Information; 
            }

        }

    }

    /// <summary>
    /// Write compares these numerically, so order means importance. Aliases share values, e.g.
    /// DEBUG equals InfoUnimportant and filters identically.
    /// </summary>
    public enum LogSeverity
    {
        Unknown = 0
        , InfoUnimportant = 1
        , InfoImportant = 2
        , Warn = 3
        , Error = 4
        , Fatal_Error = 5
        , Debug = InfoUnimportant
        , DEBUG = InfoUnimportant
        , INFO = InfoImportant
        , ERROR = Error
        , E = Error
    }

}
