// Stand-in for Autodesk's AdUIModel (Autodesk.UIModel.HUD, Autodesk.UIModel.FloatingRvec): the heads-up
// display and the floating editor that Inventor shows over the model. Plain: no window is created.
using System;

namespace Autodesk.UIModel.HUD
{
  public class HUDController
  {
    bool _Created;
    bool _FullySelected;

    public static HUDController Instance { get; } = new HUDController();

    public UInt64 WindowHandle { get; private set; }
    public bool IsShown { get; private set; }
    public bool IsDisabled { get; private set; }
    public bool HasFocus { get; private set; }
    public double Top { get; private set; }
    public double Left { get; private set; }
    public string FontFamily { get; private set; }
    public double FontSize { get; private set; }
    public double FontSizeScale { get; private set; }
    public UInt32 TextColor { get; private set; }
    public UInt32 SelectionBackground { get; private set; }

    public bool IsCreated()
    {
      return _Created;
    }

    public void CreateHUDWindow()
    {
      _Created = true;
    }

    public void Clear()
    {
      _Created = false;
      IsShown = false;
      HasFocus = false;
      _FullySelected = false;
    }

    public void ShowHUDWindow(bool bShow)
    {
      IsShown = bShow;
    }

    public void DisableHUDWindow(bool bDisable)
    {
      IsDisabled = bDisable;
    }

    // There is no window to move.
    public void UpdateHUDWindowPosition()
    {
    }

    public void SetHUDPosition(double top, double left)
    {
      Top = top;
      Left = left;
    }

    public void SetFocusToHUD(bool bSelectAll)
    {
      HasFocus = IsShown;
      _FullySelected = IsShown && bSelectAll;
    }

    public void EditorSetFontSizeScale(string fontFamily, double fontSize, double fontSizeScale)
    {
      FontFamily = fontFamily;
      FontSize = fontSize;
      FontSizeScale = fontSizeScale;
    }

    public void EditorSetTextColor(UInt32 rgbaText, UInt32 rgbaSelectionBackground)
    {
      TextColor = rgbaText;
      SelectionBackground = rgbaSelectionBackground;
    }

    public bool IsFullySelected()
    {
      return _FullySelected;
    }

    public bool HUDWantsInput()
    {
      return IsShown && HasFocus && !IsDisabled;
    }
  }
}

namespace Autodesk.UIModel.FloatingRvec
{
  public class FloatingRvecControler
  {
    public static FloatingRvecControler Instance { get; } = new FloatingRvecControler();

    // The rvec whose editor pops up over the model.
    public UIMRvec Current { get; private set; }

    public void PopupEditor(UIMRvec rvec)
    {
      Current = rvec;
    }

    public void Clear()
    {
      Current = null;
    }

    public bool IsFullySelected()
    {
      return Current != null && Current.Selection.Start == 0 && Current.Selection.End == (Current.Value ?? string.Empty).Length;
    }
  }
}
