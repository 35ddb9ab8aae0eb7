/*
 * Sets the subject name given on the command line, then prints what RSAPKCS1Signature returns for
 * the text; a wrong argument count exits with 2.
 */
using System;
using RpsSignLibrary;

namespace RpsSignLibraryExample
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: RpsSignLibraryExample <subject> <text>");
                return 2;
            }
            IRpsSign sign = new TRpsSign();
            sign.setSubjectName(args[0]);
            Console.WriteLine(sign.RSAPKCS1Signature(args[1]));
            return 0;
        }
    }
}
