/*
 * Holds CertificateEntry objects in insertion order and finds the first entry that matches a byte
 * array, a subject string or a thumbprint string. Each Find method scans from index 0, stops at
 * the first match and returns null when nothing matches. Add and every Find method throw on null
 * input. Byte arrays are compared with BytesEqual.
 */
using System;
using System.Collections;

namespace LanriVia
{
    internal class CertificateList : CollectionBase
    {
        /// <summary>
        /// Reads the stored object back with an as cast. An index outside 0..Count-1 throws from
        /// the underlying list.
        /// </summary>
        public CertificateEntry this[int index]
        {
            get
            {
                return this.List[index] as CertificateEntry;
            }
        }
        /// <summary>
        /// Returns the position the entry was stored at, so the first entry added gets 0. Null is
        /// refused before it reaches the list.
        /// </summary>
        public int Add(CertificateEntry entry)
        {
            if (entry == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䕎䝐塒䕔", 1));
            }
            return this.List.Add(entry);
        }
        public CertificateEntry FindByHash(byte[] hash)
        {
            if (hash == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䕎䝐塒䕔", 14));
            }
            CertificateEntry certificate2 = null;
            int num = 0;
            // Count is read once before the loop. With an empty list the body never runs and null
            // is returned.
            int count = this.Count;
            while (num < count)
            {
                CertificateEntry certificateToFind = this[num];
                // The match is decided byte by byte through BytesEqual on the array from kd(). If
                // kd() yields null, BytesEqual throws instead of skipping that entry.
                if (this.BytesEqual(certificateToFind.kd(), hash))
                {
                    certificate2 = certificateToFind;
                    break;
                }
                ++num;
            }
            return certificate2;
        }
        public CertificateEntry FindBySubject(string subject)
        {
            if (subject == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䕎䝐塒䕔", 11));
            }
            CertificateEntry certificate2 = null;
            int num = 0;
            int count = this.Count;
            while (num < count)
            {
                CertificateEntry certificateToFind = this[num];
                // The string == operator compares ordinally and is case-sensitive. When two
                // entries share a subject, the first one wins.
                if (certificateToFind.ke() == subject)
                {
                    certificate2 = certificateToFind;
                    break;
                }
                ++num;
            }
            return certificate2;
        }
        public CertificateEntry FindByThumbprint(string thumbprint)
        {
            if (thumbprint == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䕎䝐塒䕔", 13));
            }
            CertificateEntry certificate2 = null;
            int num = 0;
            int count = this.Count;
            while (num < count)
            {
                CertificateEntry certificateToFind = this[num];
                if (certificateToFind.kf() == thumbprint)
                {
                    certificate2 = certificateToFind;
                    break;
                }
                ++num;
            }
            return certificate2;
        }
        private bool BytesEqual(byte[] first, byte[] second)
        {
            if (first == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䕎䝐塒䕔", 11));
            }
            if (second == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䕎䝐塒䕔", 11));
            }
            // Arrays of different length are unequal without comparing any bytes. For example,
            // {1,2} against {1,2,3} is false at once, while {1,2} against {1,3} fails at index 1.
            // Two empty arrays compare equal.
            bool flag = first.Length == second.Length;
            if (flag)
            {
                int index = 0;
                while (index < first.Length)
                {
                    if (first[index] != second[index])
                    {
                        flag = false;
                        break;
                    }
                    ++index;
                }
            }
            return flag;
        }
    }
}
