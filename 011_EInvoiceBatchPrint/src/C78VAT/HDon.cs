using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace C78VAT
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class HDon
    {
        private HDonDLHDon dLHDonField;

        private string dLQRCodeField;

        private string mCCQTField;

        private HDonDSCKS dSCKSField;

        public HDonDLHDon DLHDon
        {
            get
            {
                return this.dLHDonField;
            }
            set
            {
                this.dLHDonField = value;
            }
        }

        public string DLQRCode
        {
            get
            {
                return this.dLQRCodeField;
            }
            set
            {
                this.dLQRCodeField = value;
            }
        }

        public string MCCQT
        {
            get
            {
                return this.mCCQTField;
            }
            set
            {
                this.mCCQTField = value;
            }
        }

        public HDonDSCKS DSCKS
        {
            get
            {
                return this.dSCKSField;
            }
            set
            {
                this.dSCKSField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDon
    {
        private HDonDLHDonTTChung tTChungField;

        private HDonDLHDonNDHDon nDHDonField;

        private HDonDLHDonTTKhac tTKhacField;

        public HDonDLHDonTTChung TTChung
        {
            get
            {
                return this.tTChungField;
            }
            set
            {
                this.tTChungField = value;
            }
        }

        public HDonDLHDonNDHDon NDHDon
        {
            get
            {
                return this.nDHDonField;
            }
            set
            {
                this.nDHDonField = value;
            }
        }

        public HDonDLHDonTTKhac TTKhac
        {
            get
            {
                return this.tTKhacField;
            }
            set
            {
                this.tTKhacField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonTTChung
    {
        private string pBanField;

        private string tHDonField;

        private string kHMSHDonField;

        private string kHHDonField;

        private int sHDonField;

        private string mHSoField;

        private string nLapField;

        private int hDXKhauField;

        private bool hDXKhauFieldSpecified;

        private int hDDCKPTQuanField;

        private bool hDDCKPTQuanFieldSpecified;

        private string sBKeField;

        private string nBKeField;

        private int hDGKTKHThueField;

        private bool hDGKTKHThueFieldSpecified;

        private string dVTTeField;

        private decimal tGiaField;

        private bool tGiaFieldSpecified;

        private string hTTToanField;

        private string tHTTTKhacField;

        private string mSTTCGPField;

        private string mSTDVNUNLHDonField;

        private string tDVNUNLHDonField;

        private string dCDVNUNLHDonField;

        private HDonDLHDonTTChungTTHDLQuan tTHDLQuanField;

        private HDonDLHDonTTChungTTKhac tTKhacField;

        public string PBan
        {
            get
            {
                return this.pBanField;
            }
            set
            {
                this.pBanField = value;
            }
        }

        public string THDon
        {
            get
            {
                return this.tHDonField;
            }
            set
            {
                this.tHDonField = value;
            }
        }

        public string KHMSHDon
        {
            get
            {
                return this.kHMSHDonField;
            }
            set
            {
                this.kHMSHDonField = value;
            }
        }

        public string KHHDon
        {
            get
            {
                return this.kHHDonField;
            }
            set
            {
                this.kHHDonField = value;
            }
        }

        public int SHDon
        {
            get
            {
                return this.sHDonField;
            }
            set
            {
                this.sHDonField = value;
            }
        }

        public string MHSo
        {
            get
            {
                return this.mHSoField;
            }
            set
            {
                this.mHSoField = value;
            }
        }

        public string NLap
        {
            get
            {
                return this.nLapField;
            }
            set
            {
                this.nLapField = value;
            }
        }

        public int HDXKhau
        {
            get
            {
                return this.hDXKhauField;
            }
            set
            {
                this.hDXKhauField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HDXKhauSpecified
        {
            get
            {
                return this.hDXKhauFieldSpecified;
            }
            set
            {
                this.hDXKhauFieldSpecified = value;
            }
        }

        public int HDDCKPTQuan
        {
            get
            {
                return this.hDDCKPTQuanField;
            }
            set
            {
                this.hDDCKPTQuanField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HDDCKPTQuanSpecified
        {
            get
            {
                return this.hDDCKPTQuanFieldSpecified;
            }
            set
            {
                this.hDDCKPTQuanFieldSpecified = value;
            }
        }

        public string SBKe
        {
            get
            {
                return this.sBKeField;
            }
            set
            {
                this.sBKeField = value;
            }
        }

        public string NBKe
        {
            get
            {
                return this.nBKeField;
            }
            set
            {
                this.nBKeField = value;
            }
        }

        public int HDGKTKHThue
        {
            get
            {
                return this.hDGKTKHThueField;
            }
            set
            {
                this.hDGKTKHThueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HDGKTKHThueSpecified
        {
            get
            {
                return this.hDGKTKHThueFieldSpecified;
            }
            set
            {
                this.hDGKTKHThueFieldSpecified = value;
            }
        }

        public string DVTTe
        {
            get
            {
                return this.dVTTeField;
            }
            set
            {
                this.dVTTeField = value;
            }
        }

        public decimal TGia
        {
            get
            {
                return this.tGiaField;
            }
            set
            {
                this.tGiaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TGiaSpecified
        {
            get
            {
                return this.tGiaFieldSpecified;
            }
            set
            {
                this.tGiaFieldSpecified = value;
            }
        }

        public string HTTToan
        {
            get
            {
                return this.hTTToanField;
            }
            set
            {
                this.hTTToanField = value;
            }
        }

        public string THTTTKhac
        {
            get
            {
                return this.tHTTTKhacField;
            }
            set
            {
                this.tHTTTKhacField = value;
            }
        }

        public string MSTTCGP
        {
            get
            {
                return this.mSTTCGPField;
            }
            set
            {
                this.mSTTCGPField = value;
            }
        }

        public string MSTDVNUNLHDon
        {
            get
            {
                return this.mSTDVNUNLHDonField;
            }
            set
            {
                this.mSTDVNUNLHDonField = value;
            }
        }

        public string TDVNUNLHDon
        {
            get
            {
                return this.tDVNUNLHDonField;
            }
            set
            {
                this.tDVNUNLHDonField = value;
            }
        }

        public string DCDVNUNLHDon
        {
            get
            {
                return this.dCDVNUNLHDonField;
            }
            set
            {
                this.dCDVNUNLHDonField = value;
            }
        }

        public HDonDLHDonTTChungTTHDLQuan TTHDLQuan
        {
            get
            {
                return this.tTHDLQuanField;
            }
            set
            {
                this.tTHDLQuanField = value;
            }
        }

        public HDonDLHDonTTChungTTKhac TTKhac
        {
            get
            {
                return this.tTKhacField;
            }
            set
            {
                this.tTKhacField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonTTChungTTHDLQuan
    {
        private int tCHDonField;

        private int lHDCLQuanField;

        private string kHMSHDCLQuanField;

        private string kHHDCLQuanField;

        private string sHDCLQuanField;

        private string nLHDCLQuanField;

        private string gChuField;

        public int TCHDon
        {
            get
            {
                return this.tCHDonField;
            }
            set
            {
                this.tCHDonField = value;
            }
        }

        public int LHDCLQuan
        {
            get
            {
                return this.lHDCLQuanField;
            }
            set
            {
                this.lHDCLQuanField = value;
            }
        }

        public string KHMSHDCLQuan
        {
            get
            {
                return this.kHMSHDCLQuanField;
            }
            set
            {
                this.kHMSHDCLQuanField = value;
            }
        }

        public string KHHDCLQuan
        {
            get
            {
                return this.kHHDCLQuanField;
            }
            set
            {
                this.kHHDCLQuanField = value;
            }
        }

        public string SHDCLQuan
        {
            get
            {
                return this.sHDCLQuanField;
            }
            set
            {
                this.sHDCLQuanField = value;
            }
        }

        public string NLHDCLQuan
        {
            get
            {
                return this.nLHDCLQuanField;
            }
            set
            {
                this.nLHDCLQuanField = value;
            }
        }

        public string GChu
        {
            get
            {
                return this.gChuField;
            }
            set
            {
                this.gChuField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonTTChungTTKhac
    {
        private HDonDLHDonTTChungTTKhacTTin[] tTinField;

        [System.Xml.Serialization.XmlElementAttribute("TTin")]
        public HDonDLHDonTTChungTTKhacTTin[] TTin
        {
            get
            {
                return this.tTinField;
            }
            set
            {
                this.tTinField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonTTChungTTKhacTTin
    {
        private string tTruongField;

        private string kDLieuField;

        private string dLieuField;

        public string TTruong
        {
            get
            {
                return this.tTruongField;
            }
            set
            {
                this.tTruongField = value;
            }
        }

        public string KDLieu
        {
            get
            {
                return this.kDLieuField;
            }
            set
            {
                this.kDLieuField = value;
            }
        }

        public string DLieu
        {
            get
            {
                return this.dLieuField;
            }
            set
            {
                this.dLieuField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonNDHDon
    {
        private HDonDLHDonNDHDonNBan nBanField;

        private HDonDLHDonNDHDonNMua nMuaField;

        private HDonDLHDonNDHDonDSHHDVu dSHHDVuField;

        private HDonDLHDonNDHDonTToan tToanField;

        public HDonDLHDonNDHDonNBan NBan
        {
            get
            {
                return this.nBanField;
            }
            set
            {
                this.nBanField = value;
            }
        }

        public HDonDLHDonNDHDonNMua NMua
        {
            get
            {
                return this.nMuaField;
            }
            set
            {
                this.nMuaField = value;
            }
        }

        public HDonDLHDonNDHDonDSHHDVu DSHHDVu
        {
            get
            {
                return this.dSHHDVuField;
            }
            set
            {
                this.dSHHDVuField = value;
            }
        }

        public HDonDLHDonNDHDonTToan TToan
        {
            get
            {
                return this.tToanField;
            }
            set
            {
                this.tToanField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonNDHDonNBan
    {
        private string tenField;

        private string mSTField;

        private string dChiField;

        private string mDVQHNSachField;

        private string sDThoaiField;

        private string dCTDTuField;

        private string sTKNHangField;

        private string tNHangField;

        private string faxField;

        private string websiteField;

        private string sQDinhField;

        private string nQDinhField;

        private string cQBHQDinhField;

        private string hTBanField;

        private HDonDLHDonNDHDonNBanTTKhac tTKhacField;

        public string Ten
        {
            get
            {
                return this.tenField;
            }
            set
            {
                this.tenField = value;
            }
        }

        public string MST
        {
            get
            {
                return this.mSTField;
            }
            set
            {
                this.mSTField = value;
            }
        }

        public string DChi
        {
            get
            {
                return this.dChiField;
            }
            set
            {
                this.dChiField = value;
            }
        }

        public string MDVQHNSach
        {
            get
            {
                return this.mDVQHNSachField;
            }
            set
            {
                this.mDVQHNSachField = value;
            }
        }

        public string SDThoai
        {
            get
            {
                return this.sDThoaiField;
            }
            set
            {
                this.sDThoaiField = value;
            }
        }

        public string DCTDTu
        {
            get
            {
                return this.dCTDTuField;
            }
            set
            {
                this.dCTDTuField = value;
            }
        }

        public string STKNHang
        {
            get
            {
                return this.sTKNHangField;
            }
            set
            {
                this.sTKNHangField = value;
            }
        }

        public string TNHang
        {
            get
            {
                return this.tNHangField;
            }
            set
            {
                this.tNHangField = value;
            }
        }

        public string Fax
        {
            get
            {
                return this.faxField;
            }
            set
            {
                this.faxField = value;
            }
        }

        public string Website
        {
            get
            {
                return this.websiteField;
            }
            set
            {
                this.websiteField = value;
            }
        }

        public string SQDinh
        {
            get
            {
                return this.sQDinhField;
            }
            set
            {
                this.sQDinhField = value;
            }
        }

        public string NQDinh
        {
            get
            {
                return this.nQDinhField;
            }
            set
            {
                this.nQDinhField = value;
            }
        }

        public string CQBHQDinh
        {
            get
            {
                return this.cQBHQDinhField;
            }
            set
            {
                this.cQBHQDinhField = value;
            }
        }

        public string HTBan
        {
            get
            {
                return this.hTBanField;
            }
            set
            {
                this.hTBanField = value;
            }
        }

        public HDonDLHDonNDHDonNBanTTKhac TTKhac
        {
            get
            {
                return this.tTKhacField;
            }
            set
            {
                this.tTKhacField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonNDHDonNBanTTKhac
    {
        private HDonDLHDonNDHDonNBanTTKhacTTin[] tTinField;

        [System.Xml.Serialization.XmlElementAttribute("TTin")]
        public HDonDLHDonNDHDonNBanTTKhacTTin[] TTin
        {
            get
            {
                return this.tTinField;
            }
            set
            {
                this.tTinField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonNDHDonNBanTTKhacTTin
    {
        private string tTruongField;

        private string kDLieuField;

        private string dLieuField;

        public string TTruong
        {
            get
            {
                return this.tTruongField;
            }
            set
            {
                this.tTruongField = value;
            }
        }

        public string KDLieu
        {
            get
            {
                return this.kDLieuField;
            }
            set
            {
                this.kDLieuField = value;
            }
        }

        public string DLieu
        {
            get
            {
                return this.dLieuField;
            }
            set
            {
                this.dLieuField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonNDHDonNMua
    {
        private string tenField;

        private string sHChieuField;

        private string nCHChieuField;

        private string nHHHChieuField;

        private string qTichField;

        private string mSTField;

        private string mDVQHNSachField;

        private string dChiField;

        private string mKHangField;

        private string sDThoaiField;

        private string dCTDTuField;

        private string hVTNMHangField;

        private string cMNDField;

        private string sTKNHangField;

        private string tNHangField;

        private string dDVCHDenField;

        private string tGVCHDTuField;

        private string tGVCHDDenField;

        private string cCCDanField;

        private HDonDLHDonNDHDonNMuaTTKhac tTKhacField;

        public string Ten
        {
            get
            {
                return this.tenField;
            }
            set
            {
                this.tenField = value;
            }
        }

        public string SHChieu
        {
            get
            {
                return this.sHChieuField;
            }
            set
            {
                this.sHChieuField = value;
            }
        }

        public string NCHChieu
        {
            get
            {
                return this.nCHChieuField;
            }
            set
            {
                this.nCHChieuField = value;
            }
        }

        public string NHHHChieu
        {
            get
            {
                return this.nHHHChieuField;
            }
            set
            {
                this.nHHHChieuField = value;
            }
        }

        public string QTich
        {
            get
            {
                return this.qTichField;
            }
            set
            {
                this.qTichField = value;
            }
        }

        public string MST
        {
            get
            {
                return this.mSTField;
            }
            set
            {
                this.mSTField = value;
            }
        }

        public string MDVQHNSach
        {
            get
            {
                return this.mDVQHNSachField;
            }
            set
            {
                this.mDVQHNSachField = value;
            }
        }

        public string DChi
        {
            get
            {
                return this.dChiField;
            }
            set
            {
                this.dChiField = value;
            }
        }

        public string MKHang
        {
            get
            {
                return this.mKHangField;
            }
            set
            {
                this.mKHangField = value;
            }
        }

        public string SDThoai
        {
            get
            {
                return this.sDThoaiField;
            }
            set
            {
                this.sDThoaiField = value;
            }
        }

        public string DCTDTu
        {
            get
            {
                return this.dCTDTuField;
            }
            set
            {
                this.dCTDTuField = value;
            }
        }

        public string HVTNMHang
        {
            get
            {
                return this.hVTNMHangField;
            }
            set
            {
                this.hVTNMHangField = value;
            }
        }

        public string CMND
        {
            get
            {
                return this.cMNDField;
            }
            set
            {
                this.cMNDField = value;
            }
        }

        public string CCCDan
        {
            get
            {
                return this.cCCDanField;
            }
            set
            {
                this.cCCDanField = value;
            }
        }

        public string STKNHang
        {
            get
            {
                return this.sTKNHangField;
            }
            set
            {
                this.sTKNHangField = value;
            }
        }

        public string TNHang
        {
            get
            {
                return this.tNHangField;
            }
            set
            {
                this.tNHangField = value;
            }
        }

        public string DDVCHDen
        {
            get
            {
                return this.dDVCHDenField;
            }
            set
            {
                this.dDVCHDenField = value;
            }
        }

        public string TGVCHDTu
        {
            get
            {
                return this.tGVCHDTuField;
            }
            set
            {
                this.tGVCHDTuField = value;
            }
        }

        public string TGVCHDDen
        {
            get
            {
                return this.tGVCHDDenField;
            }
            set
            {
                this.tGVCHDDenField = value;
            }
        }

        public HDonDLHDonNDHDonNMuaTTKhac TTKhac
        {
            get
            {
                return this.tTKhacField;
            }
            set
            {
                this.tTKhacField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonNDHDonNMuaTTKhac
    {
        private HDonDLHDonNDHDonNMuaTTKhacTTin[] tTinField;

        [System.Xml.Serialization.XmlElementAttribute("TTin")]
        public HDonDLHDonNDHDonNMuaTTKhacTTin[] TTin
        {
            get
            {
                return this.tTinField;
            }
            set
            {
                this.tTinField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonNDHDonNMuaTTKhacTTin
    {
        private string tTruongField;

        private string kDLieuField;

        private string dLieuField;

        public string TTruong
        {
            get
            {
                return this.tTruongField;
            }
            set
            {
                this.tTruongField = value;
            }
        }

        public string KDLieu
        {
            get
            {
                return this.kDLieuField;
            }
            set
            {
                this.kDLieuField = value;
            }
        }

        public string DLieu
        {
            get
            {
                return this.dLieuField;
            }
            set
            {
                this.dLieuField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonNDHDonDSHHDVu
    {
        private HDonDLHDonNDHDonDSHHDVuHHDVu[] hHDVuField;

        [System.Xml.Serialization.XmlElementAttribute("HHDVu")]
        public HDonDLHDonNDHDonDSHHDVuHHDVu[] HHDVu
        {
            get
            {
                return this.hHDVuField;
            }
            set
            {
                this.hHDVuField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonNDHDonDSHHDVuHHDVu
    {
        private int tChatField;

        private int sTTField;

        private bool sTTFieldSpecified;

        private string mHHDVuField;

        private string tHHDVuField;

        private string dVTinhField;

        private decimal sLuongField;

        private bool sLuongFieldSpecified;

        private decimal dGiaField;

        private bool dGiaFieldSpecified;

        private decimal tLCKhauField;

        private bool tLCKhauFieldSpecified;

        private decimal sTCKhauField;

        private bool sTCKhauFieldSpecified;

        private decimal thTienField;

        private bool thTienFieldSpecified;

        private string tSuatField;

        private HDonDLHDonNDHDonDSHHDVuHHDVuTTHHDTrung tTHHDTrungField;

        private HDonDLHDonNDHDonDSHHDVuHHDVuTTKhac tTKhacField;

        public int TChat
        {
            get
            {
                return this.tChatField;
            }
            set
            {
                this.tChatField = value;
            }
        }

        public int STT
        {
            get
            {
                return this.sTTField;
            }
            set
            {
                this.sTTField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool STTSpecified
        {
            get
            {
                return this.sTTFieldSpecified;
            }
            set
            {
                this.sTTFieldSpecified = value;
            }
        }

        public string MHHDVu
        {
            get
            {
                return this.mHHDVuField;
            }
            set
            {
                this.mHHDVuField = value;
            }
        }

        public string THHDVu
        {
            get
            {
                return this.tHHDVuField;
            }
            set
            {
                this.tHHDVuField = value;
            }
        }

        public string DVTinh
        {
            get
            {
                return this.dVTinhField;
            }
            set
            {
                this.dVTinhField = value;
            }
        }

        public decimal SLuong
        {
            get
            {
                return this.sLuongField;
            }
            set
            {
                this.sLuongField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SLuongSpecified
        {
            get
            {
                return this.sLuongFieldSpecified;
            }
            set
            {
                this.sLuongFieldSpecified = value;
            }
        }

        public decimal DGia
        {
            get
            {
                return this.dGiaField;
            }
            set
            {
                this.dGiaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DGiaSpecified
        {
            get
            {
                return this.dGiaFieldSpecified;
            }
            set
            {
                this.dGiaFieldSpecified = value;
            }
        }

        public decimal TLCKhau
        {
            get
            {
                return this.tLCKhauField;
            }
            set
            {
                this.tLCKhauField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TLCKhauSpecified
        {
            get
            {
                return this.tLCKhauFieldSpecified;
            }
            set
            {
                this.tLCKhauFieldSpecified = value;
            }
        }

        public decimal STCKhau
        {
            get
            {
                return this.sTCKhauField;
            }
            set
            {
                this.sTCKhauField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool STCKhauSpecified
        {
            get
            {
                return this.sTCKhauFieldSpecified;
            }
            set
            {
                this.sTCKhauFieldSpecified = value;
            }
        }

        public decimal ThTien
        {
            get
            {
                return this.thTienField;
            }
            set
            {
                this.thTienField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ThTienSpecified
        {
            get
            {
                return this.thTienFieldSpecified;
            }
            set
            {
                this.thTienFieldSpecified = value;
            }
        }

        public string TSuat
        {
            get
            {
                return this.tSuatField;
            }
            set
            {
                this.tSuatField = value;
            }
        }

        public HDonDLHDonNDHDonDSHHDVuHHDVuTTHHDTrung TTHHDTrung
        {
            get
            {
                return this.tTHHDTrungField;
            }
            set
            {
                this.tTHHDTrungField = value;
            }
        }

        public HDonDLHDonNDHDonDSHHDVuHHDVuTTKhac TTKhac
        {
            get
            {
                return this.tTKhacField;
            }
            set
            {
                this.tTKhacField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonNDHDonDSHHDVuHHDVuTTHHDTrung
    {
        private HDonDLHDonNDHDonDSHHDVuHHDVuTTHHDTrungTTin[] tTinField;

        [System.Xml.Serialization.XmlElementAttribute("TTin")]
        public HDonDLHDonNDHDonDSHHDVuHHDVuTTHHDTrungTTin[] TTin
        {
            get
            {
                return this.tTinField;
            }
            set
            {
                this.tTinField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonNDHDonDSHHDVuHHDVuTTHHDTrungTTin
    {
        private int lHHDTrungField;

        private string tTruongField;

        private string dLieuField;

        public int LHHDTrung
        {
            get
            {
                return this.lHHDTrungField;
            }
            set
            {
                this.lHHDTrungField = value;
            }
        }

        public string TTruong
        {
            get
            {
                return this.tTruongField;
            }
            set
            {
                this.tTruongField = value;
            }
        }

        public string DLieu
        {
            get
            {
                return this.dLieuField;
            }
            set
            {
                this.dLieuField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonNDHDonDSHHDVuHHDVuTTKhac
    {
        private HDonDLHDonNDHDonDSHHDVuHHDVuTTKhacTTin[] tTinField;

        [System.Xml.Serialization.XmlElementAttribute("TTin")]
        public HDonDLHDonNDHDonDSHHDVuHHDVuTTKhacTTin[] TTin
        {
            get
            {
                return this.tTinField;
            }
            set
            {
                this.tTinField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonNDHDonDSHHDVuHHDVuTTKhacTTin
    {
        private string tTruongField;

        private string kDLieuField;

        private string dLieuField;

        public string TTruong
        {
            get
            {
                return this.tTruongField;
            }
            set
            {
                this.tTruongField = value;
            }
        }

        public string KDLieu
        {
            get
            {
                return this.kDLieuField;
            }
            set
            {
                this.kDLieuField = value;
            }
        }

        public string DLieu
        {
            get
            {
                return this.dLieuField;
            }
            set
            {
                this.dLieuField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HDonDLHDonNDHDonTToan
    {
        private HDonDLHDonNDHDonTToanTHTTLTSuat tHTTLTSuatField;

        private decimal tgTCThueField;

        private bool tgTCThueFieldSpecified;

        private decimal tgTThueField;

        private bool tgTThueFieldSpecified;

        private HDonDLHDonNDHDonTToanDSLPhi dSLPhiField;

        private decimal tTCKTMaiField;

        private bool tTCKTMaiFieldSpecified;

        private decimal tgTTTBSoField;

        private string tgTTTBChuField;

        private HDonDLHDonNDHDonTToanTTKhac tTKhacField;

        public HDonDLHDonNDHDonTToanTHTTLTSuat THTTLTSuat
        {
            get
            {
                return this.tHTTLTSuatField;
            }
            set
            {
                this.tHTTLTSuatField = value;
            }
        }

        public decimal TgTCThue
        {
            get
            {
                return this.tgTCThueField;
            }
            set
            {
                this.tgTCThueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TgTCThueSpecified
        {
            get
            {
                return this.tgTCThueFieldSpecified;
            }
            set
            {
                this.tgTCThueFieldSpecified = value;
            }
        }

        public decimal TgTThue
        {
            get
            {
                return this.tgTThueField;
            }
            set
            {
                this.tgTThueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TgTThueSpecified
        {
            get
            {
                return this.tgTThueFieldSpecified;
            }
            set
            {
                this.tgTThueFieldSpecified = value;
            }
        }

        public HDonDLHDonNDHDonTToanDSLPhi DSLPhi
        {
            get
            {
                return this.dSLPhiField;
            }
            set
            {
                this.dSLPhiField = value;
            }
        }

        public decimal TTCKTMai
        {
            get
            {
                return this.tTCKTMaiField;
            }
            set
            {
                this.tTCKTMaiField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TTCKTMaiSpecified
        {
            get
            {
                return this.tTCKTMaiFieldSpecified;
            }
            set
            {
                this.tTCKTMaiFieldSpecified = value;
            }
        }

        public decimal TgTTTBSo
        {
            get
            {
                return this.tgTTTBSoField;
            }
            set
            {
                this.tgTTTBSoField = value;
            }
        }

        public string TgTTTBChu
        {
            get
            {
                return this.tgTTTBChuField;
            }
            set
            {
                this.tgTTTBChuField = value;
            }
        }

        public HDonDLHDonNDHDonTToanTTKhac TTKhac
        {
            get
            {
                return this.tTKhacField;
            }
            set
            {
                this.tTKhacField = value;
            }
        }
    }
}
