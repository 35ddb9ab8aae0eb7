using App.Encryption;
namespace nsoftware.InSP {
using System;
public class SpadminSSLStatusEventArgs : System.EventArgs { 
  internal string Charset=null;

  internal string _Message = null;
  public string Message
  {
    get
    {
      return _Message;
    }
  }
	public SpadminSSLStatusEventArgs(){} 
} 
}
