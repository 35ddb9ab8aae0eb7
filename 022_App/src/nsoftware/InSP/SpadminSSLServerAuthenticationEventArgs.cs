using App.Encryption;
namespace nsoftware.InSP {
using System;
public class SpadminSSLServerAuthenticationEventArgs : System.EventArgs { 
  internal string Charset=null;

  internal byte[] _CertEncodedB = null;
  public byte[] CertEncodedB
  {
    get
    {
      return _CertEncodedB;
    }
  }
  public string CertEncoded
  {
    get
    {
      return App.Encryption.StringConverter.Decode(CertEncodedB, Charset);
    }
  }
  internal string _CertSubject = null;
  public string CertSubject
  {
    get
    {
      return _CertSubject;
    }
  }
  internal string _CertIssuer = null;
  public string CertIssuer
  {
    get
    {
      return _CertIssuer;
    }
  }
  internal string _Status = null;
  public string Status
  {
    get
    {
      return _Status;
    }
  }

  internal bool _Accept = false;
  public bool Accept
  {
    get
    {
      return _Accept;
    }
    set
    {
      _Accept = value;
    }
  }
	public SpadminSSLServerAuthenticationEventArgs(){} 
} 
}
