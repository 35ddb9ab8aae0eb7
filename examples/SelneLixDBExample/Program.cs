/*
 * Command-line front end to a passphrase-protected database of per-recipient values. It first
 * checks the passphrase against the file, then sets it as the helper's passphrase, then runs one
 * command. Exit code 1 means a wrong passphrase, and 2 means wrong usage or an unknown command.
 */
using System;
using SelneLix.DB;

namespace SelneLixDBExample
{
    static class Program
    {
        static int Main(string[] args)
        {
            // Only the command word is required here; each case then reads its own further
            // arguments from args.
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: SelneLixDBExample <db file> <passphrase> set <recipient> <password> | get <recipient> | duplicates | passphrase <new>");
                return 2;
            }
            // Opens the file (or creates it under this passphrase) as the add-in's unlock dialog does.
            var db = new DBHelper(args[0]);
            if (!db.CheckDBPassword(args[1]))
            {
                Console.Error.WriteLine("wrong passphrase");
                return 1;
            }
            // setPassPhrase is static, so it is called once the check passes and before any
            // command reads or writes values.
            DBHelper.setPassPhrase(args[1]);
            switch (args[2])
            {
                case "set": db.SetValue(args[3], args[4]); break;
                case "get": Console.WriteLine(db.GetValue(args[3])); break;
                case "duplicates": db.FindDoubleEntries().ForEach(Console.WriteLine); break;
                case "passphrase": db.ChangePassword(args[3]); break;
                default: Console.Error.WriteLine("unknown command " + args[2]); return 2;
            }
            return 0;
        }
    }
}
