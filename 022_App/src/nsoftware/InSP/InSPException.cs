/*
 * Turns crypto-layer failures into a serializable exception with a numeric code. When built from a
 * CryptoException, it copies that exception's code, and its inner exception is the first exception
 * in the InnerException chain that is not a CryptoException. GetObjectData and the protected
 * constructor carry the code through serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using App.Encryption;

namespace nsoftware.InSP {
    [Serializable]
    public class InSPException : System.SystemException {
        /// <summary>
        /// Stays -1 unless the constructor receives a CryptoException.
        /// </summary>
        private int code = -1;
        protected InSPException(SerializationInfo si, StreamingContext sc) : base(si, sc) {
            code = (int) si.GetValue("code", typeof(int));
        }
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);
            info.AddValue("code", code);
        }
        /// <summary>
        /// For example, CryptoException -&gt; CryptoException -&gt; IOException yields the
        /// IOException, and a chain made only of CryptoExceptions yields null.
        /// </summary>
        private static System.Exception GetOriginalException(System.Exception e) {
            while (e != null && e is CryptoException) {
                e = e.InnerException;
            }
            return e;
        }
        public InSPException() {}
        public InSPException(String msg) : this(msg, null) {}
        internal InSPException(CryptoException e) : this(e.GetMessageText(), e) {}
        public InSPException(String msg, System.Exception e) : base(msg, GetOriginalException(e)) {
            // The code comes from the exception passed in, not from the unwrapped inner exception.
            if (e != null && e is CryptoException) {
                code = ((CryptoException) e).GetCode();
            }
        }
        public int Code {
            get {
                return code;
            }
        }
    }
}
