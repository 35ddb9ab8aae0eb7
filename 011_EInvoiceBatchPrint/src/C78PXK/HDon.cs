/*
 * Maps the C78 delivery-note XML onto classes for XmlSerializer. HDon is the root with no
 * namespace, and every nested class is an anonymous type whose element name comes from the
 * property that holds it. A null reference member writes no element, and a value member without a
 * flag is always written. A numeric member paired with a ...Specified flag is written only while
 * that flag is true. Repeated TTin and HHDVu items are arrays marked with XmlElement, so they
 * appear as sibling elements with no wrapper.
 */
using System.Xml.Serialization;

namespace C78PXK
{
    // The C78 delivery-note schema (internal transfer and agency delivery notes), with the members
    // that XmlHelperOutStock fills; same element names as the C78 VAT invoice where they are shared.

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class HDon
    {
        public HDonDLHDon DLHDon { get; set; }

        public string DLQRCode { get; set; }

        public string MCCQT { get; set; }

        public HDonDSCKS DSCKS { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDon
    {
        public HDonDLHDonTTChung TTChung { get; set; }

        public HDonDLHDonNDHDon NDHDon { get; set; }

        public HDonDLHDonTTKhac TTKhac { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonTTChung
    {
        public string PBan { get; set; }

        public string THDon { get; set; }

        public string KHMSHDon { get; set; }

        public string KHHDon { get; set; }

        /// <summary>
        /// SHDon is an int without a Specified flag, so it always appears, as 0 when never set.
        /// </summary>
        public int SHDon { get; set; }

        /// <summary>
        /// NLap is a string, so it is written exactly as the filler formats it; the serializer adds
        /// no date formatting.
        /// </summary>
        public string NLap { get; set; }

        public string DVTTe { get; set; }

        public decimal TGia { get; set; }

        /// <summary>
        /// Must be set true along with TGia, or TGia is left out. When reading, the serializer sets
        /// it if the element is present, and XmlIgnore keeps the flag itself out of the XML.
        /// </summary>
        [XmlIgnore]
        public bool TGiaSpecified { get; set; }

        public string MSTTCGP { get; set; }

        public HDonDLHDonTTChungTTKhac TTKhac { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonTTChungTTKhac
    {
        /// <summary>
        /// A null or empty array writes no TTin, and three items write three TTin siblings directly
        /// inside TTKhac.
        /// </summary>
        [XmlElement("TTin")]
        public HDonDLHDonTTChungTTKhacTTin[] TTin { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonTTChungTTKhacTTin
    {
        /// <summary>
        /// The TTin classes share these three strings but are separate types, so an item built for
        /// one level cannot go into another level's array.
        /// </summary>
        public string TTruong { get; set; }

        public string KDLieu { get; set; }

        public string DLieu { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonNDHDon
    {
        public HDonDLHDonNDHDonNBan NBan { get; set; }

        public HDonDLHDonNDHDonNMua NMua { get; set; }

        public HDonDLHDonNDHDonDSHHDVu DSHHDVu { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonNDHDonNBan
    {
        public string Ten { get; set; }

        public string MST { get; set; }

        public string DChi { get; set; }

        public string HDKTNgay { get; set; }

        public string HDKTSo { get; set; }

        public string HDSo { get; set; }

        public string HVTNXHang { get; set; }

        public string LDDNBo { get; set; }

        public string PTVChuyen { get; set; }

        public string TNVChuyen { get; set; }

        public HDonDLHDonNDHDonNBanTTKhac TTKhac { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonNDHDonNBanTTKhac
    {
        [XmlElement("TTin")]
        public HDonDLHDonNDHDonNBanTTKhacTTin[] TTin { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonNDHDonNBanTTKhacTTin
    {
        public string TTruong { get; set; }

        public string KDLieu { get; set; }

        public string DLieu { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonNDHDonNMua
    {
        public string Ten { get; set; }

        public string MST { get; set; }

        public string DChi { get; set; }

        public string HVTNNHang { get; set; }

        public HDonDLHDonNDHDonNMuaTTKhac TTKhac { get; set; }
    }

    /// <summary>
    /// With no members, a non-null instance writes an empty TTKhac element and null writes nothing.
    /// </summary>
    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonNDHDonNMuaTTKhac
    {
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonNDHDonDSHHDVu
    {
        [XmlElement("HHDVu")]
        public HDonDLHDonNDHDonDSHHDVuHHDVu[] HHDVu { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonNDHDonDSHHDVuHHDVu
    {
        /// <summary>
        /// TChat has no Specified flag, so it is always written; STT, SLuong, DGia and ThTien are
        /// each written only when their flag is true.
        /// </summary>
        public int TChat { get; set; }

        public int STT { get; set; }

        [XmlIgnore]
        public bool STTSpecified { get; set; }

        public string MHHDVu { get; set; }

        public string THHDVu { get; set; }

        public string DVTinh { get; set; }

        /// <summary>
        /// decimal keeps amounts in base ten, so a quantity of 0.1 is written as 0.1 with no binary
        /// rounding.
        /// </summary>
        public decimal SLuong { get; set; }

        [XmlIgnore]
        public bool SLuongSpecified { get; set; }

        public decimal DGia { get; set; }

        [XmlIgnore]
        public bool DGiaSpecified { get; set; }

        public decimal ThTien { get; set; }

        /// <summary>
        /// While ThTienSpecified is false, ThTien is left out even if it holds an amount: 1500 set
        /// without the flag writes nothing.
        /// </summary>
        [XmlIgnore]
        public bool ThTienSpecified { get; set; }

        public HDonDLHDonNDHDonDSHHDVuHHDVuTTKhac TTKhac { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonNDHDonDSHHDVuHHDVuTTKhac
    {
        [XmlElement("TTin")]
        public HDonDLHDonNDHDonDSHHDVuHHDVuTTKhacTTin[] TTin { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public class HDonDLHDonNDHDonDSHHDVuHHDVuTTKhacTTin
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
        /// <summary>
        /// The signature members are plain strings, so their text is written as element content,
        /// escaped by the serializer.
        /// </summary>
        public string NBan { get; set; }

        public string NMua { get; set; }

        public string CCKSKhac { get; set; }
    }
}
