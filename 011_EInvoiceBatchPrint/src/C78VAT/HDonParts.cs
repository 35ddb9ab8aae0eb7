/*
 * Plain data classes that XmlSerializer maps to nested elements of an HDon invoice. Each is an
 * anonymous type, so its class name never appears in the XML; only the names of the properties
 * that hold it do. Fee rows, tax-rate rows and other-information entries are carried as arrays,
 * and none of the classes has any logic.
 */
using System.Xml.Serialization;

namespace C78VAT
{
    // The parts of the C78 VAT invoice schema that HDon.cs refers to: fee list, totals per tax
    // rate, other information of the totals and of the invoice, and the signature slots.

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonNDHDonTToanDSLPhi
    {
        /// <summary>
        /// With XmlElement on an array, each fee is written as its own LPhi element directly under
        /// DSLPhi, with no extra wrapper; a null array writes no LPhi at all.
        /// </summary>
        [XmlElement("LPhi")]
        public HDonDLHDonNDHDonTToanDSLPhiLPhi[] LPhi { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonNDHDonTToanDSLPhiLPhi
    {
        public string TLPhi { get; set; }

        public decimal TPhi { get; set; }

        /// <summary>
        /// XmlSerializer pairs this with TPhi by name: while it is false, TPhi is left out of the
        /// output, and on reading it is set to true when a TPhi element was present.
        /// </summary>
        [XmlIgnore]
        public bool TPhiSpecified { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonNDHDonTToanTHTTLTSuat
    {
        [XmlElement("LTSuat")]
        public HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat[] LTSuat { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat
    {
        public string TSuat { get; set; }

        public decimal ThTien { get; set; }

        public decimal TThue { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonNDHDonTToanTTKhac
    {
        [XmlElement("TTin")]
        public HDonDLHDonNDHDonTToanTTKhacTTin[] TTin { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonNDHDonTToanTTKhacTTin
    {
        public string TTruong { get; set; }

        public string KDLieu { get; set; }

        public string DLieu { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonTTKhac
    {
        [XmlElement("TTin")]
        public HDonDLHDonTTKhacTTin[] TTin { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonTTKhacTTin
    {
        public string TTruong { get; set; }

        public string KDLieu { get; set; }

        public string DLieu { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDSCKS
    {
        public string NBan { get; set; }

        public string NMua { get; set; }

        public string CCKSKhac { get; set; }
    }
}
