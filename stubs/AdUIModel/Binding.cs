// Stand-in for Autodesk's AdUIModel (Autodesk.UIModel.UIMBinding): binds items to the host's property
// objects. Plain: a binding holds the property object it was last given for its source.
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Autodesk.UIModel.UIMBinding
{
  public class UIMItemBinding
  {
    public UIMItem Item { get; set; }
    public string SourceId { get; set; }
    public int Dimension { get; set; }
    public string PropertyObject { get; set; } = "<PropertyObject/>";
  }

  public class UIMItemBindings : List<UIMItemBinding>
  {
  }

  public static class UIMItemBindingUtil
  {
    const string c_Bindings = "UIM_BINDINGS";

    public static UIMItemBindings GetBindings(UIMItem item)
    {
      return item?.GetValue(c_Bindings) as UIMItemBindings;
    }

    /// <summary>
    /// Binds each item that has an id and no binding to the source of the same id.
    /// </summary>
    public static void CreateDefaultBindings(UIMCmdPanel panel)
    {
      panel.ForEach(x =>
      {
        if (!string.IsNullOrEmpty(x.Id) && GetBindings(x) == null)
        {
          UIMRvec rvec = x as UIMRvec;
          x.SetValue(c_Bindings, new UIMItemBindings()
          {
            new UIMItemBinding()
            {
              Item = x,
              SourceId = rvec != null ? UIMRvecUtil.TriadId(rvec) : x.Id,
              Dimension = rvec != null ? UIMRvecUtil.TriadDimension(rvec) : 0
            }
          });
        }
      });
    }

    public static void BindToPropertyObject(UIMCmdPanel panel, string sourceId, string properties, ResourceDictionary res)
    {
      panel.ForEach(x =>
      {
        foreach (UIMItemBinding binding in GetBindings(x)?.Where(b => b.SourceId == sourceId) ?? Enumerable.Empty<UIMItemBinding>())
          binding.PropertyObject = properties;
      });
    }

    public static string BindToPropertyObjectSource(UIMItemBinding binding)
    {
      return binding.PropertyObject;
    }

    public static UIMItem FindBindingObject(UIMCmdPanel panel, string sourceId, int nDimension)
    {
      return panel.FindItem(x => GetBindings(x)?.Any(b => b.SourceId == sourceId && b.Dimension == nDimension) == true);
    }

    public static string GetProperties(UIMItem item)
    {
      return GetBindings(item)?.FirstOrDefault()?.PropertyObject;
    }
  }

  public static class UIMRvecUtil
  {
    // An rvec whose panel sets no triad is its own source, dimension 0.
    public static string TriadId(UIMRvec rvec)
    {
      return (string)rvec.GetValue("TriadId") ?? rvec.Id;
    }

    public static int TriadDimension(UIMRvec rvec)
    {
      return rvec.GetValue("TriadDimension") as int? ?? 0;
    }

    // The driven value being applied to the rvec, null when none is.
    public static string GetApplyingDrivenValue(UIMRvec rvec)
    {
      return rvec.GetValue("ApplyingDrivenValue") as string;
    }
  }
}
