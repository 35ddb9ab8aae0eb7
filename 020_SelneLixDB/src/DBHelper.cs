/*
 * Stores mail-address and password pairs in a password-protected LiteDB file and supports lookup,
 * adding or updating, listing, syncing from an edited table, and removing duplicates. Every
 * operation opens its own shared-mode LiteDatabase from connectionString, which joins the path
 * given to the constructor with the static passPhrase, so setPassPhrase affects every instance and
 * every later call. Records live in the "passwordEntries" collection and are mostly matched by
 * EMail ignoring case. ChangePassword rewrites the whole file under a new password and only then
 * switches the static passphrase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteDB;
using System.Data.SqlClient;
using System.Data;

namespace SelneLix.DB
{
    public class DBHelper
    {

        /// <summary>
        /// Shared by all instances and read on every open, so it must match the password the file
        /// was last written with.
        /// </summary>
        private static string passPhrase = "<DEFAULT_DB_PASSPHRASE>";
        private const string defaultPassPhrase = "<DEFAULT_DB_PASSPHRASE>";

        /// <summary>
        /// Null or empty input falls back to defaultPassPhrase, so the stored passphrase is never
        /// empty.
        /// </summary>
        public static void setPassPhrase(string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                passPhrase = defaultPassPhrase;
            }
            else
            {
                passPhrase = p;
            }
        }

        /// <summary>
        /// Only the path is kept here; the file is first opened when an operation builds a
        /// connection.
        /// </summary>
        private System.IO.FileInfo fiDatabaseFile = null;

        public DBHelper(string dbFilePath)
        {
            fiDatabaseFile = new System.IO.FileInfo(dbFilePath);
        }

        /// <summary>
        /// A new object is built on each read, so a later setPassPhrase is picked up and
        /// CheckDBPassword can change the copy it gets without affecting other calls.
        /// </summary>
        private ConnectionString connectionString
        {
            get
            {
                ConnectionString cs = new ConnectionString();
                cs.Filename = fiDatabaseFile.FullName;
                cs.Password = passPhrase;
                cs.Connection = ConnectionType.Shared;

                return cs;
            }
        }

        /// <summary>
        /// Returns "" when no entry matches. If several entries match ignoring case, for example
        /// "A@x" and "a@x", every match except the first one found is deleted before reading,
        /// because SingleOrDefault would throw on more than one match.
        /// </summary>
        public string GetValue(string key)
        {
            PasswordEntry pEntry = null;

            using (var db = new LiteDatabase(connectionString))
            {
                var col = db.GetCollection<PasswordEntry>("passwordEntries");

                col.EnsureIndex(x => x.EMail);

                if (col.Find(p => p.EMail.ToLower() == key.ToLower()).Count() > 1)
                {
                    int idToKeep = col.Find(p => p.EMail.ToLower() == key.ToLower()).First().Id;

                    col.DeleteMany(p => p.EMail.ToLower() == key.ToLower() && p.Id != idToKeep);
                }

                pEntry = col.Find(p => p.EMail.ToLower() == key.ToLower()).SingleOrDefault();

                // The return inside the using block still disposes db before leaving.
                if (pEntry == null) return "";
            }
            
            return pEntry.Password;
        }

        /// <summary>
        /// A null or empty newPassword maps to defaultPassPhrase, the same rule setPassPhrase
        /// applies at the end, so the file and the static passphrase end up matching.
        /// </summary>
        public void ChangePassword(string newPassword)
        {
            string newpWd = "";
            if (string.IsNullOrEmpty(newPassword))
                newpWd = defaultPassPhrase;
            else
                newpWd = newPassword;

            // A random file name in the temp folder keeps the rebuilt copy from clashing with
            // other files.
            string newFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
            using (var db = new LiteDatabase(connectionString))
            using (var newDb = new LiteDatabase(new ConnectionString { Filename = newFile, Password = newpWd, Connection = ConnectionType.Shared }))
            {
                // The documents are copied into a new file under the new password while the
                // connection still uses the old one (LiteDB 5's Rebuild fails when it sets a new
                // password); the static passphrase is only switched afterwards, so the order of
                // these two steps matters.
                foreach (string name in db.GetCollectionNames())
                    newDb.GetCollection(name).InsertBulk(db.GetCollection(name).FindAll());

                // Written pages stay in the new file's log until a checkpoint, which the shared
                // connection runs in a session of its own; only then does the file hold them all.
                newDb.Checkpoint();
            }
            // Runs only after both databases are disposed, so neither file is held open while the
            // copy overwrites the original.
            System.IO.File.Copy(newFile, fiDatabaseFile.FullName, true);
            System.IO.File.Delete(newFile);

            setPassPhrase(newPassword);
        }

        /// <summary>
        /// Adds or updates a string value in the database
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetValue(string key, string value)
        {
            // A null or empty key is ignored and nothing is written.
            if (string.IsNullOrEmpty(key))
                return;

            PasswordEntry pEntry = null;

            using (var db = new LiteDatabase(connectionString))
            {
                // Get password entry collection
                var col = db.GetCollection<PasswordEntry>("passwordEntries");

                col.EnsureIndex(x => x.EMail);

                // SingleOrDefault throws if more than one entry matches ignoring case; GetValue
                // and FixDoubleEntries remove such duplicates.
                pEntry = col.Find(p => p.EMail.ToLower() == key.ToLower()).SingleOrDefault();

                if (pEntry == null)
                {
                    pEntry = new PasswordEntry();
                    // A new entry keeps the key's casing as passed in; an existing entry keeps its
                    // stored casing and only its password changes.
                    pEntry.EMail = key;
                }

                pEntry.Password = value;

                col.Upsert(pEntry);
            }

        }

        /// <summary>
        /// Tests the current static passphrase.
        /// </summary>
        public bool CheckDBPassword()
        {
            return CheckDBPassword(passPhrase);
        }
        /// <summary>
        /// Checks the database password
        /// </summary>
        /// <param name="passPhrase"></param>
        /// <returns></returns>
        public bool CheckDBPassword(string passPhrase)
        {
            try
            {
                ConnectionString cs = connectionString;
                cs.Password = passPhrase;

                using (var db = new LiteDatabase(cs))
                {
                    var col = db.GetCollection<PasswordEntry>("passwordEntries");

                    col.EnsureIndex(x => x.EMail);
                }
            }
            catch (LiteException lEx)
            {

                // INVALID_PASSWORD is treated as a wrong password and reported as false; any other
                // LiteDB error is rethrown.
                if (lEx.ErrorCode == LiteException.INVALID_PASSWORD)
                {
                    // Wrong password
                    return false;
                }
                else
                    throw lEx;
            }
            // Reached only when the database opened and EnsureIndex ran without error.
            return true;
        }

        /// <summary>
        /// All entries are read first and then sorted in memory by address with the default string
        /// comparer.
        /// </summary>
        public List<string> GetMailEntries()
        {
            List<string> mailList = new List<string>();

            List<PasswordEntry> pwEntries = new List<PasswordEntry>();
            using (var db = new LiteDatabase(connectionString))
            {
                var col = db.GetCollection<PasswordEntry>("passwordEntries");

                col.EnsureIndex(x => x.EMail);

                pwEntries = col.FindAll().OrderBy(p => p.EMail).ToList();
            }

            foreach (var pwEntry in pwEntries)
            {
                mailList.Add(pwEntry.EMail);
            }

            return mailList;
        }

        /// <summary>
        /// The table is rebuilt from the database on every read. UpdateValues reads columns by
        /// position, address at 0 and password at 1, so the column order here must stay the same.
        /// </summary>
        public DataTable DataTable
        {
            get
            {
                List<PasswordEntry> pwEntries = new List<PasswordEntry>();

                using (var db = new LiteDatabase(connectionString))
                {
                    var col = db.GetCollection<PasswordEntry>("passwordEntries");

                    col.EnsureIndex(x => x.EMail);

                    pwEntries = col.FindAll().OrderBy(p => p.EMail).ToList();
                }

                DataTable dtResult = new DataTable();

                dtResult.Columns.Add("Empfänger");
                dtResult.Columns.Add("Passwort");

                foreach (var pwEntry in pwEntries)
                {
                    dtResult.Rows.Add(pwEntry.EMail, pwEntry.Password);
                }

                return dtResult;
            }
        }

        /// <summary>
        /// Compares a snapshot table with its edited version and applies the difference: originals
        /// missing from the edit are deleted, originals whose password changed are updated, and
        /// addresses new in the edit are inserted. Each change opens its own connection, and a
        /// final FixDoubleEntries pass follows.
        /// </summary>
        public void UpdateValues(DataTable dtOriginalValues, DataTable dtChangedValues)
        {
            List<PasswordEntry> pwOriginalEntries = new List<PasswordEntry>();
            List<PasswordEntry> pwChangedEntries = new List<PasswordEntry>();

            foreach (DataRow dr in dtChangedValues.Rows)
            {
                string Mail = "";
                string Password = "";

                // Edited rows without an address are skipped; a null password becomes "".
                if (dr[0].GetType() != typeof(DBNull))
                {
                    Mail = (string)dr[0];
                }
                else
                {
                    continue;
                }

                if (dr[1].GetType() != typeof(DBNull))
                {
                    Password = (string)dr[1];
                }

                PasswordEntry pEntry = new PasswordEntry();
                pEntry.EMail = Mail;
                pEntry.Password = Password;

                // Only the first row for each address, ignoring case, is kept. For rows "a@x",
                // "A@x" and "a@x", only the first is added.
                if (pwChangedEntries.Count(p => p.EMail == pEntry.EMail) == 0)
                {
                    if (pwChangedEntries.Count(p => p.EMail.ToLower() == pEntry.EMail.ToLower()) > 0)
                    {
                        continue;
                    }
                    else
                        pwChangedEntries.Add(pEntry);
                }
            }

            foreach (DataRow dr in dtOriginalValues.Rows)
            {
                string Mail = "";
                string Password = "";

                // Unlike the edited rows, an original row with a null address is kept with Mail
                // "".
                if (dr[0].GetType() != typeof(DBNull))
                {
                    Mail = (string)dr[0];
                }

                if (dr[1].GetType() != typeof(DBNull))
                {
                    Password = (string)dr[1];
                }

                PasswordEntry pEntry = new PasswordEntry();
                pEntry.EMail = Mail;
                pEntry.Password = Password;

                if (pwOriginalEntries.Count(p => p.EMail.ToLower() == pEntry.EMail.ToLower()) > 0)
                {
                    continue;
                }
                else
                    pwOriginalEntries.Add(pEntry);
            }

            // These comparisons are exact, so renaming "A@x" to "a@x" in the edited table deletes
            // the old entry here and inserts the new one in the next loop.
            foreach (PasswordEntry entry in pwOriginalEntries)
            {
                if (pwChangedEntries.Count(p => p.EMail == entry.EMail) == 0)
                {
                    // Delete entry from database
                    using (var db = new LiteDatabase(connectionString))
                    {
                        var col = db.GetCollection<PasswordEntry>("passwordEntries");

                        col.DeleteMany(p => p.EMail == entry.EMail);
                    }
                    continue;
                }
                else if (pwChangedEntries.Count(p => p.EMail == entry.EMail && p.Password == entry.Password) == 0)
                {
                    // Update password
                    using (var db = new LiteDatabase(connectionString))
                    {
                        var col = db.GetCollection<PasswordEntry>("passwordEntries");
                        col.EnsureIndex(x => x.EMail);

                        // Single works because the edited list holds at most one entry per
                        // address.
                        PasswordEntry newEntry = col.FindOne(p => p.EMail == entry.EMail);
                        newEntry.Password = pwChangedEntries.Single(p => p.EMail == entry.EMail).Password;

                        col.Update(newEntry);
                    }
                    continue;
                }
            }

            // Adds edited entries whose address, matched exactly, was not among the originals.
            foreach (PasswordEntry entry in pwChangedEntries)
            {
                if (pwOriginalEntries.Count(p => p.EMail == entry.EMail) == 0)
                {
                    using (var db = new LiteDatabase(connectionString))
                    {
                        var col = db.GetCollection<PasswordEntry>("passwordEntries");

                        PasswordEntry newEntry = new PasswordEntry();
                        newEntry.EMail = entry.EMail;
                        newEntry.Password = entry.Password;

                        col.Insert(newEntry);
                    }
                }
            }

            // Needed because inserted entries can differ only in case from entries already stored.
            FixDoubleEntries();
        }

        /// <summary>
        /// Read-only. Groups entries by lowercased address and returns every address after the
        /// first in each group. For "a@x", "A@x" and "a@X", it returns "A@x" and "a@X".
        /// </summary>
        public List<string> FindDoubleEntries()
        {
            List<string> result = new List<string>();

            IEnumerable<PasswordEntry> dblEntries;

            using (var db = new LiteDatabase(connectionString))
            {
                var col = db.GetCollection<PasswordEntry>("passwordEntries");

                dblEntries = col
                    .FindAll()
                    .GroupBy(p => p.EMail.ToLower())
                    .Where(p => p.Count() > 1)
                    .Select(p => p.Skip(1))
                    .SelectMany(p => p);

                result = dblEntries.Select(p => p.EMail).ToList();
            }

            return result;
        }

        /// <summary>
        /// Uses the same grouping as FindDoubleEntries but deletes the extra entries by Id. ToList
        /// collects them all before the first delete.
        /// </summary>
        public void FixDoubleEntries()
        {
            using (var db = new LiteDatabase(connectionString))
            {
                var col = db.GetCollection<PasswordEntry>("passwordEntries");

                IEnumerable<PasswordEntry> dblEntries = col
                    .FindAll()
                    .GroupBy(p => p.EMail.ToLower())
                    .Where(p => p.Count() > 1)
                    .Select(p => p.Skip(1))
                    .SelectMany(p => p);

                foreach (PasswordEntry dblEntry in dblEntries.ToList())
                {
                    col.DeleteMany(p => p.Id == dblEntry.Id);
                }
            }

        }

    }


    /// <summary>
    /// LiteDB uses the Id property as the document key; the other two properties hold one stored
    /// pair.
    /// </summary>
    public class PasswordEntry
    {
        public int Id{get;set;}
        public string EMail { get; set; }
        public string Password { get; set; }
    }
}
