// Stand-in for Autodesk's InventorIPC analytics (Autodesk.Inventor.IPC.ADP): keeps the enable state, sends nothing anywhere.
using System.Collections.Generic;

namespace Autodesk.Inventor.IPC.ADP
{
  public enum ADPEnableState
  {
    Disabled,
    Enabled,
    INVDIMENSIONING
  }

  public static class ADPUtility
  {
    // Set by reflection by the test framework (MockADPEnvironment).
    private static ADPEnableState _EnableState = ADPEnableState.Disabled;

    public static ADPEnableState EnableState => _EnableState;

    public static bool GetADPEnabled()
    {
      return _EnableState != ADPEnableState.Disabled;
    }

    public static void SendADPComponentFacet(string facetName, IDictionary<string, string> attributes)
    {
      // The analytics service is not rebuilt here: the facet goes nowhere.
    }
  }
}
