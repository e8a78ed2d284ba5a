/*
 * Extension methods that store and read a triad id string and a triad dimension integer on a
 * UIMRvec, through its generic GetValue/SetValue under the names "TriadId" and "TriadDimension".
 */
using Autodesk.UIModel;

namespace Autodesk.Inventor.UIModel.PropertyPanel
{
  public static class NGx
  {
    /// <summary>
    /// NGx Methods
    /// </summary>
    public static string GetTriadId(this UIMRvec item)
    {
      return (string)item.GetValue("TriadId");
    }

    public static void SetTriadId(this UIMRvec item, string triadId)
    {
      item.SetValue("TriadId", triadId);
    }

    public static int GetTriadDimension(this UIMRvec item)
    {
      return (int)item.GetValue("TriadDimension");
    }

    public static void SetTriadDimension(this UIMRvec item, int triadDimension)
    {
      item.SetValue("TriadDimension", triadDimension);
    }
  }
}
