// Stand-in for Inventor's API enum EdgeSymbolTypeEnum (Autodesk.Inventor).
namespace Autodesk.Inventor
{
  // The edge symbol types the module tests for.
  public enum EdgeSymbolTypeEnum
  {
    kUndefinedEdgeSymbolType = 0,
    kISO_EdgeSymbolType = 1,
    kDoubleKeywordEdgeSymbolType = 2,
    kSimpleTextKeywordEdgeSymbolType = 3
  }
}
