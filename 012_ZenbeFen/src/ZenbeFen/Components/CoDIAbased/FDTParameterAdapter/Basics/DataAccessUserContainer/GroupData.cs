/*
 * Two data access members that each hold one value. StringData accepts only string values and
 * turns a localized string into its default text, while GenericData stores whatever it is given.
 */
using CoDIA.BasicDataTypes;
using CoDIA.Infrastructure.DesignByContract;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Basics.DataAccessUserContainer {
  public class StringData:DataAccessMemberBase {
    public StringValue Value = null;
    public override CoDIAValue BaseValue {
      get {
        return Value;
      } 
    }

    public StringData(string name) : base (name) {
    }

    public override void Assign(CoDIAValue val) {
      StringValue value = val as StringValue;
      LocalizedStringValue localizedValue = val as LocalizedStringValue;
      // A localized value is reduced to its default text; any other non-string type leaves value
      // null and trips the assertion.
      if(value == null && localizedValue != null) {
        value = new StringValue(localizedValue.DefaultText);
      }
      DbC.Assert(this, value != null,
        "wrong assignment rhs: " + Name);
      Value = value;
    }
  }

  public class GenericData:DataAccessMemberBase {
    public CoDIAValue Value = null;
    public override CoDIAValue BaseValue {
      get {
        return Value;
      } 
    }

    public GenericData(string name) : base (name) {
    }

    public override void Assign(CoDIAValue val) {
      Value = val;
    }
  }
}
