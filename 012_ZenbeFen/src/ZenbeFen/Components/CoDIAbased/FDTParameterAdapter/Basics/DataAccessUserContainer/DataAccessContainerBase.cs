namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Basics.DataAccessUserContainer {
  /// <summary>
  /// Base of the data access containers that the user container generator creates from the
  /// member and group classes beside it; their log entries name this type.
  /// </summary>
  public abstract class DataAccessContainerBase {
  }
}
