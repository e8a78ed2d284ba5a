/*
 * Test-framework terminal whose MessageHandlerEx methods, registered in the constructor, let test
 * messages drive the property panel. They redirect preset and ADP settings, click named controls,
 * change Rvec values, and edit or activate list-view rows. Controls are looked up in the panel
 * returned by CmdPanel.Get("Command"), and InvTestFrameworkCommTermFactory creates the single
 * instance kept in Current.
 */
using Autodesk.Inventor.InvRibbonUIResources;
using Autodesk.Inventor.IPC;
using Autodesk.Inventor.IPC.ADP;
using Autodesk.UIModel;

using Autodesk.Inventor.IPC.TestFramework;
using Autodesk.UIModel.Util;

using System;
using System.IO;
using System.Reflection;

namespace Autodesk.Inventor.UIModel.PropertyPanel.TestFramework
{
  internal class InvTestFrameworkCommTerm : CommTermEx
  {
    #region MessageHandler

    [MessageHandlerExAttribute]
    void MockPresetEnvironment(string presetDataPath, BinaryWriter replies)
    {
      // Utility.InitPresetsManager passes this folder to AdPresetsManager, so the message must
      // arrive before presets are initialized to take effect.
      UIGlobal.PresetsFolderPath = presetDataPath;
      replies.Write(0);
    }

    /// <summary>
    /// Writes ADPUtility's non-public static _EnableState field by reflection. The field is looked
    /// up by name, so if it is renamed, GetField returns null and this handler throws.
    /// </summary>
    [MessageHandlerEx]
    void MockADPEnvironment(BinaryWriter replies)
    {
      // Change _ADP_EnableState to InvDimensioning in order to be able to connect to ADP service.
      typeof(ADPUtility).GetField("_EnableState", BindingFlags.NonPublic |
        BindingFlags.Static).SetValue(null, ADPEnableState.INVDIMENSIONING);

      replies.Write(0);
    }

    [MessageHandlerEx]
    void MockButtonClickBehavior(string itemName, BinaryWriter replies)
    {
      try
      {
        // Any exception from the lookup or the click is swallowed, so a missing panel or control
        // passes silently.
        var command = TestFrameworkUtility.FindChildControl(CmdPanel.Get("Command"), itemName);

        if (command != null)
        {
          TestFrameworkUtility.FireMouseClickEvent(command);
        }
      }
      catch (Exception)
      {
      }
    }

    [MessageHandlerEx]
    void MockNewNGxButtonClickBehavior(string itemName, BinaryWriter replies)
    {
      try
      {
        var command = TestFrameworkUtility.FindChildControl(CmdPanel.Get("Command"), itemName);

        if (command != null)
        {
          // Uses the same lookup as MockButtonClickBehavior but raises the click through
          // FireNewMouseClickEvent.
          TestFrameworkUtility.FireNewMouseClickEvent(command);
        }
      }
      catch (Exception)
      {
      }
    }

    [MessageHandlerEx]
    void MockRvecControlBehavior(string itemName, string triadId, string newValue,
      string rawValue, BinaryWriter replies)
    {
      try
      {
        var control = TestFrameworkUtility.FindChildControl(CmdPanel.Get("Command"), itemName);

        if (control != null)
        {
          // The triad id, new value and raw value are passed unchanged to the helper, which
          // applies them to the found control.
          TestFrameworkUtility.FireRvecChangeValueEvent(control, triadId, newValue,
            rawValue);
        }
      }
      catch (Exception)
      {
      }
    }

    [MessageHandlerEx]
    void MockListViewUserCellChange(string itemName, int rowIdx, int colIdx,
        string value)
    {
      UIMCmdPanel cpd = CmdPanel.Get("Command").CmdPanelData;
      if (cpd != null)
      {
        UIMListView lv = cpd.Find(itemName, true) as UIMListView;
        // The row must pass IsValidRowIndex and be a UIMListViewItem; otherwise the cell is left
        // as it is.
        if (lv != null && lv.IsValidRowIndex(rowIdx))
        {
          UIMListViewItem item = lv.Items[rowIdx] as UIMListViewItem;
          if (item != null)
          {
            item.SetItemText(colIdx, value);
          }
        }
      }
    }

    [MessageHandlerEx]
    void MockListViewUserActivateRow(string itemName, int rowIdx)
    {
      UIMCmdPanel cpd = CmdPanel.Get("Command").CmdPanelData;
      if (cpd != null)
      {
        UIMListView lv = cpd.Find(itemName, true) as UIMListView;
        if (lv != null)
        {
          lv.SetActiveRow(rowIdx);
        }
      }
    }
    #endregion MessageHandler

    /// <summary>
    /// Set by the factory on its first Create call and returned for later calls.
    /// </summary>
    static public InvTestFrameworkCommTerm Current
    {
      get;
      set;
    }

    public InvTestFrameworkCommTerm(IMessageChannel outputMessageChannel) : base(outputMessageChannel)
    {
      Register();
    }
  }
}
