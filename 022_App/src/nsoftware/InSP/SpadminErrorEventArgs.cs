using App.Encryption;
namespace nsoftware.InSP {
using System;
public class SpadminErrorEventArgs : System.EventArgs { 
  internal string Charset=null;

  internal int _ErrorCode = 0;
  public int ErrorCode
  {
    get
    {
      return _ErrorCode;
    }
  }
  internal string _Description = null;
  public string Description
  {
    get
    {
      return _Description;
    }
  }
	public SpadminErrorEventArgs(){} 
} 
}
