using App.Encryption;
namespace nsoftware.InSP {
using System;
public class SpadminGroupEventArgs : System.EventArgs { 
  internal string Charset=null;

  internal string _Description = null;
  public string Description
  {
    get
    {
      return _Description;
    }
  }
  internal string _Id = null;
  public string Id
  {
    get
    {
      return _Id;
    }
  }
  internal string _Name = null;
  public string Name
  {
    get
    {
      return _Name;
    }
  }
  internal string _OwnerId = null;
  public string OwnerId
  {
    get
    {
      return _OwnerId;
    }
  }
  internal string _OwnerType = null;
  public string OwnerType
  {
    get
    {
      return _OwnerType;
    }
  }
	public SpadminGroupEventArgs(){} 
} 
}
