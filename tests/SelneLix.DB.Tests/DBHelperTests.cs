/*
 * Tests DBHelper, a password-protected LiteDB file that holds one value per e-mail address. Each
 * test uses a new file in the temporary folder. The constructor sets the static passphrase before
 * any DBHelper is built, and Dispose deletes the file. The tests cover lookup and update by
 * address, checking and changing the password, sorted listing, applying DataTable edits, and
 * finding and merging duplicate addresses.
 */
using System;
using System.Data;
using System.IO;
using LiteDB;
using SelneLix.DB;
using Xunit;

namespace SelneLix.DB.Tests
{
    // The passphrase is static in DBHelper, so every test sets it and all run in this one class, one after another.
    public class DBHelperTests : IDisposable
    {
        const string PassPhrase = "Geheim 1";
        /// <summary>
        /// xUnit builds the class anew for every test, so each test gets its own file name.
        /// </summary>
        readonly string path = Path.Combine(Path.GetTempPath(), "selnelix-" + Guid.NewGuid().ToString("N") + ".db");

        public DBHelperTests()
        {
            // Set at every construction, so a test that changed the password does not leave the
            // next test with the wrong one.
            DBHelper.setPassPhrase(PassPhrase);
        }

        public void Dispose()
        {
            File.Delete(path);
        }

        [Fact]
        public void SetValueAddsOrUpdatesAndGetValueIgnoresCase()
        {
            var db = new DBHelper(path);
            db.SetValue("Anna@Example.org", "eins");
            // This differs only in case, so it updates the first entry: the value becomes "zwei"
            // but the stored address keeps its first spelling.
            db.SetValue("anna@example.org", "zwei");
            Assert.Equal("zwei", db.GetValue("ANNA@example.org"));
            // An unknown address gives an empty string, not null.
            Assert.Equal("", db.GetValue("bert@example.org"));
            Assert.Equal(new[] { "Anna@Example.org" }, db.GetMailEntries());
        }

        [Fact]
        public void CheckDBPasswordTellsTheRightPasswordFromAWrongOne()
        {
            var db = new DBHelper(path);
            db.SetValue("anna@example.org", "eins");
            // Without an argument the check is expected to pass, because the file was written
            // under the passphrase set in the constructor.
            Assert.True(db.CheckDBPassword());
            Assert.False(db.CheckDBPassword("falsch"));
        }

        [Fact]
        public void ChangePasswordReencryptsTheFileUnderTheNewPassword()
        {
            var db = new DBHelper(path);
            db.SetValue("anna@example.org", "eins");
            db.ChangePassword("Geheim 2");

            // The argument-free check and the new password pass and the old one fails. A new
            // DBHelper on the same path still reads the entry, so later instances use the new
            // password.
            Assert.True(db.CheckDBPassword());
            Assert.True(db.CheckDBPassword("Geheim 2"));
            Assert.False(db.CheckDBPassword(PassPhrase));
            Assert.Equal("eins", new DBHelper(path).GetValue("anna@example.org"));
        }

        [Fact]
        public void GetMailEntriesListsTheAddressesSorted()
        {
            var db = new DBHelper(path);
            // Inserted out of order, so the assertion shows the listing is sorted rather than kept
            // in insertion order.
            db.SetValue("carl@example.org", "3");
            db.SetValue("anna@example.org", "1");
            db.SetValue("bert@example.org", "2");
            Assert.Equal(new[] { "anna@example.org", "bert@example.org", "carl@example.org" }, db.GetMailEntries());
        }

        [Fact]
        public void UpdateValuesAppliesTheEditsOfTheTable()
        {
            var db = new DBHelper(path);
            db.SetValue("anna@example.org", "1");
            db.SetValue("bert@example.org", "2");
            db.SetValue("carl@example.org", "3");

            DataTable original = db.DataTable;
            DataTable changed = original.Copy();
            // Edits on the copy: a new value in the first row, an address cleared to DBNull in the
            // second, and two new rows that differ only in case.
            changed.Rows[0][1] = "neu";
            changed.Rows[1][0] = DBNull.Value;
            changed.Rows.Add("dora@example.org", "4");
            changed.Rows.Add("DORA@example.org", "5");
            // Expected result: the new value is kept, the row with no address is dropped, and only
            // the first of the two case variants is added, giving three rows.
            db.UpdateValues(original, changed);

            DataTable result = db.DataTable;
            Assert.Equal(3, result.Rows.Count);
            Assert.Equal(new object[] { "anna@example.org", "neu" }, result.Rows[0].ItemArray);
            Assert.Equal(new object[] { "carl@example.org", "3" }, result.Rows[1].ItemArray);
            Assert.Equal(new object[] { "dora@example.org", "4" }, result.Rows[2].ItemArray);
        }

        [Fact]
        public void FixDoubleEntriesKeepsOneEntryPerAddressIgnoringCase()
        {
            // Written through LiteDB directly, because SetValue would merge the case variants into
            // one entry.
            using (var lite = new LiteDatabase(new ConnectionString { Filename = path, Password = PassPhrase, Connection = ConnectionType.Shared }))
            {
                var col = lite.GetCollection<PasswordEntry>("passwordEntries");
                col.Insert(new PasswordEntry { EMail = "anna@example.org", Password = "1" });
                col.Insert(new PasswordEntry { EMail = "Anna@Example.org", Password = "2" });
                col.Insert(new PasswordEntry { EMail = "bert@example.org", Password = "3" });
            }
            var db = new DBHelper(path);

            // Only the later spelling is reported as a duplicate; after the fix, the
            // first-inserted lowercase address is kept alongside the other.
            Assert.Equal(new[] { "Anna@Example.org" }, db.FindDoubleEntries());
            db.FixDoubleEntries();
            Assert.Empty(db.FindDoubleEntries());
            Assert.Equal(new[] { "anna@example.org", "bert@example.org" }, db.GetMailEntries());
        }
    }
}
