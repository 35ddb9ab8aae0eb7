/*
 * Declares, under a fixed COM GUID, a contract for storing a subject name and signing strings with
 * it.
 */
using System;
using System.Runtime.InteropServices;

namespace RpsSignLibrary
{
    [Guid("7E1BE186-7AF9-4408-ACFD-9909BD89FCF0")]
    public interface IRpsSign
    {
        string getSubjectName();
        void setSubjectName(string Value);
        string RSAPKCS1Signature(string Value);
    }
}
