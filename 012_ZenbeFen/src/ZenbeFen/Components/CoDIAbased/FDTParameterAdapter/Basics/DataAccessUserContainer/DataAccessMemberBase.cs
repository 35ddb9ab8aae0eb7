/*
 * Base for named data access members. Each new instance takes the next client reference number
 * from a shared static counter and links itself in front of the one created before it. This forms
 * a chain that ResetCreationCounters hands back while numbering restarts at zero.
 */
using System.Utilities;
using CoDIA.Services.Application.DataAccess;
using CoDIA.BasicDataTypes;
using DataAccessService = CoDIA.Services.Application.DataAccess.DataAccessService;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Basics.DataAccessUserContainer {
  public abstract class DataAccessMemberBase {
    static int _s_clientReferenceCounter;
    static DataAccessMemberBase _s_lastCreated;

    internal readonly DataAccessMemberBase Next;
    public string Name;
    public readonly int ClientReference;

    public abstract CoDIAValue BaseValue {
      get;
    }

    public abstract void Assign(CoDIAValue val);
 
    internal static DataAccessMemberBase ResetCreationCounters() {
      DataAccessMemberBase lastCreated;
      lastCreated = _s_lastCreated;
      _s_clientReferenceCounter = 0;
      _s_lastCreated = null;
      return lastCreated;
    }

    public DataAccessMemberBase(string name) {
      Name = name;
      ClientReference = _s_clientReferenceCounter++;
      Next = _s_lastCreated;
      _s_lastCreated = this;
    }

    public DataReference GetDataReference() {
      // Both requests pair the member's name with its client reference, and the write request also
      // carries the current BaseValue.
      return new DataReference(new DataObjectReferenceValue(Name), ClientReference);
    }

    public DataAccessService.WriteRequestData GetWriteRequestData() {
      return new DataAccessService.WriteRequestData(new DataObjectReferenceValue(Name), ClientReference, BaseValue);
    }
  }
}
