/*
 * Serializable record of one company's identity, contact, bank and publishing settings. The
 * explicit backing fields carry the defaults: HiddenSensitiveMenu starts false, Approved starts
 * true and Config starts as an empty dictionary. The later auto-properties start at their type
 * defaults. Every member is virtual, so a subclass can override any accessor.
 */
using System;
using System.Collections.Generic;

namespace EInvoiceBatchPrint.DTO
{
    [Serializable]
    public class Company
    {
        /// <summary>
        /// The dictionary keys that XmlHelperOutStock reads from companyInfo, such as _Name,
        /// _TaxCode and _BankNumber, match these field names, so keep those lookups in step when
        /// renaming a field here.
        /// </summary>
        private int _id;
        private string _Name;
        private string _Address;
        private string _BankAccountName;
        private string _BankName;
        private string _BankNumber;
        private string _Email;
        private string _Fax;
        private string _Phone;
        private string _RepresentPerson;
        private string _TaxCode;
        private string _AccountName;
        private string _SignatureImage;
        private string _Domain;
        private bool _HiddenSensitiveMenu = false;
        /// <summary>
        /// Starts empty rather than null, so a new Company can be read or added to at once; the
        /// setter accepts any dictionary, null included.
        /// </summary>
        private IDictionary<string, string> _Config = new Dictionary<string, string>();
        /// <summary>
        /// New companies count as approved unless set otherwise.
        /// </summary>
        private bool _Approved = true;

        /// <summary>
        /// mã
        /// </summary>
        public virtual int id { get { return _id; } set { _id = value; } }

        /// <summary>
        /// tên
        /// </summary>
        public virtual string Name { get { return _Name; } set { _Name = value; } }

        /// <summary>
        /// địa chỉ
        /// </summary>
        public virtual string Address { get { return _Address; } set { _Address = value; } }

        public virtual string BankAccountName { get { return _BankAccountName; } set { _BankAccountName = value; } }

        public virtual string BankName { get { return _BankName; } set { _BankName = value; } }

        public virtual string BankNumber { get { return _BankNumber; } set { _BankNumber = value; } }

        /// <summary>
        /// email
        /// </summary>
        public virtual string Email { get { return _Email; } set { _Email = value; } }

        /// <summary>
        /// fax
        /// </summary>
        public virtual string Fax { get { return _Fax; } set { _Fax = value; } }

        /// <summary>
        /// số điện thoại
        /// </summary>
        public virtual string Phone { get { return _Phone; } set { _Phone = value; } }

        /// <summary>
        /// mặt đại diện
        /// </summary>
        public virtual string RepresentPerson { get { return _RepresentPerson; } set { _RepresentPerson = value; } }

        /// <summary>
        /// mã số thuế
        /// </summary>
        public virtual string TaxCode { get { return _TaxCode; } set { _TaxCode = value; } }

        /// <summary>
        /// tên tài khoản
        /// </summary>
        public virtual string AccountName { get { return _AccountName; } set { _AccountName = value; } }

        /// <summary>
        /// ảnh chữ ký
        /// </summary>
        public virtual string SignatureImage { get { return _SignatureImage; } set { _SignatureImage = value; } }

        /// <summary>
        /// tên miền
        /// </summary>
        public virtual string Domain { get { return _Domain; } set { _Domain = value; } }

        /// <summary>
        /// Cấu hình phát hành
        /// </summary>
        public virtual IDictionary<string, string> Config { get => _Config; set => _Config = value; }

        public virtual bool Approved { get => _Approved; set => _Approved = value; }

        public virtual bool HiddenSensitiveMenu { get => _HiddenSensitiveMenu; set => _HiddenSensitiveMenu = value; }

        public virtual bool IsUsed { get; set; }

        public virtual string ParentName { get; set; }
        public virtual int Type { get; set; }

        /// <summary>
        /// PortalLink has no named backing field; XmlHelperOutStock looks it up in companyInfo
        /// under the key &lt;PortalLink&gt;k__BackingField.
        /// </summary>
        public virtual string PortalLink { get; set; }

        public virtual string Extra { get; set; }

        public virtual bool HasStore { get; set; }

    }
}
