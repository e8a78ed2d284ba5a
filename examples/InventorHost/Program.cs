// Does Inventor's part, which can't be had here: loads the module, opens its "InvDialog" channel with a host
// channel that prints what the module sends, drives a sample panel, then shows the designer's PanelWindow.
using System;
using System.IO;
using System.Windows;

using Autodesk.Inventor.IPC;
using Autodesk.Inventor.UIModel.PropertyPanel.Design;

namespace InventorHost
{
  /// <summary>
  /// The host's end of the channel: prints each notification and answers nothing.
  /// </summary>
  class HostChannel : IMessageChannel
  {
    public byte[] SendMessage(string messageName, byte[] inputs)
    {
      BinaryReader args = new BinaryReader(new MemoryStream(inputs));
      if (messageName == "ButtonClicked")
        Console.WriteLine("host <- ButtonClicked(hDialog {0}, \"{1}\")", args.ReadUInt64(), args._ReadString());
      else
        Console.WriteLine("host <- {0} ({1} bytes)", messageName, inputs.Length);
      return new byte[0];
    }
  }

  static class Program
  {
    const UInt64 hDialog = 1;

    static IMessageChannel _Module;

    static BinaryReader _Send(string messageName, params object[] args)
    {
      MemoryStream stream = new MemoryStream();
      BinaryWriter writer = new BinaryWriter(stream);
      foreach (object arg in args)
        writer._Write(arg);
      Console.WriteLine("host -> {0}", messageName);
      return new BinaryReader(new MemoryStream(_Module.SendMessage(messageName, stream.ToArray())));
    }

    [STAThread]
    static void Main()
    {
      Autodesk.Inventor.UIModel.PropertyPanel.ModuleInterface.Initialize();
      _Module = CommTermFactory.Find("InvDialog").Create(new HostChannel());

      // hDialog, panel name, command, panel folder, panel title, ribbon behavior, stand-alone preset
      // control, no preset items, hDoc, units
      BinaryReader reply = _Send("CreateDialog", hDialog, "SamplePanel", "Command", "/InventorHost;component/Panels", "",
        false, false, (UInt32)0, (UInt64)1, (UInt32)0);
      Console.WriteLine("  window {0}, title \"{1}\", text \"{2}\", presets {3}", reply.ReadInt64(), reply._ReadString(), reply._ReadString(), reply.ReadBoolean());

      _Send("DialogCreated", hDialog, "", "");
      _Send("SetDlgItemText", hDialog, "IDC_EDIT", "Hello Inventor", false);
      Console.WriteLine("  \"{0}\"", _Send("GetDlgItemText", hDialog, "IDC_EDIT")._ReadString());
      _Send("DlgClickButton", hDialog, "IDC_BUTTON");
      Console.WriteLine("  unknown item: \"{0}\"", _Send("GetDlgItemText", hDialog, "IDC_UNKNOWN")._ReadString());
      Console.WriteLine("  active resizable after close: {0}", _Send("DestroyDialog", hDialog).ReadBoolean());

      new Application().Run(new PanelWindow());
    }
  }
}
