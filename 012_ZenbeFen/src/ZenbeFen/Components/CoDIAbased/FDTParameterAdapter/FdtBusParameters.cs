/*
 * Escape parameter set that registers the given content under the key $(Content).
 */
using System.Utilities;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter {
  internal class FDTBusParameters : CoDIA.Utilities.XMLDocumentEscapeParameters  {
    internal FDTBusParameters(string content) {
      AddParameter("$(Content)",content);
    }
  }
}
