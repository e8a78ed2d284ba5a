/*
 * Drives the module's two channels as Inventor would, through factories looked up by name. The
 * dialog term is opened once against a shared recording host channel. Each test either calls
 * InvDialogCommTerm.Current and decodes what the host received, or sends a message into the test
 * framework term and checks the global it sets. Arguments are read back in the channel's encoding:
 * a UInt64 dialog id, strings as an Int32 char count followed by UTF-16 chars, and Int32 numbers.
 * Parallel runs are off for the assembly because every test shares the static terms and the host.
 */
using System;
using System.IO;
using System.Reflection;
using Autodesk.Inventor.InvRibbonUIResources;
using Autodesk.Inventor.IPC;
using Autodesk.Inventor.IPC.ADP;
using Autodesk.Inventor.UIModel.PropertyPanel.TestFramework;
using Autodesk.UIModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Autodesk.Inventor.UIModel.PropertyPanel.Tests
{
  /// <summary>
  /// Opens the module's channels through their factories, as Inventor does once ModuleInterface.Initialize
  /// has registered them.
  /// </summary>
  public class ChannelTests
  {
    /// <summary>
    /// Records each message the dialog term sends as its name and a reader over its argument bytes,
    /// and answers with whatever Reply writes.
    /// </summary>
    static HostChannel _Host = new HostChannel();
    static IMessageChannel _Dialog;
    static IMessageChannel _TestFramework;

    static ChannelTests()
    {
      new InvDialogCommTermFactory();
      new InvTestFrameworkCommTermFactory();
      // Find gives null for a name nothing registered, so these lookups count on the constructions
      // above having registered both factories.
      _Dialog = CommTermFactory.Find("InvDialog").Create(_Host);
      // This term gets a host channel of its own, so nothing the test framework term sends shows
      // up in _Host.Received.
      _TestFramework = CommTermFactory.Find("InvPropertyPanelTestFramework").Create(new HostChannel());
    }

    /// <summary>
    /// xUnit builds a new instance before each test, so every test starts with an empty record and
    /// a host that answers nothing, and reads its own messages from index 0.
    /// </summary>
    public ChannelTests()
    {
      _Host.Received.Clear();
      _Host.Reply = w => { };
    }

    [Fact]
    public void FactoryKeepsOneTermWhateverHostChannelComesLater()
    {
      IMessageChannel again = CommTermFactory.Find("InvDialog").Create(new HostChannel());

      Assert.Same(_Dialog, again);
      // The term from the second Create still sends to the first host channel: its one message
      // lands in _Host.
      InvDialogCommTerm.Current.ButtonClicked(1, "IDC_OK");
      Assert.Single(_Host.Received);
    }

    [Fact]
    public void MockPresetEnvironmentSetsThePresetsFolder()
    {
      BinaryReader reply = HostChannel.Send(_TestFramework, "MockPresetEnvironment", "/tmp/presets");

      Assert.Equal("/tmp/presets", UIGlobal.PresetsFolderPath);
      Assert.Equal(0, reply.ReadInt32());
    }

    [Fact]
    public void MockADPEnvironmentSwitchesAnalyticsToDimensioning()
    {
      BinaryReader reply = HostChannel.Send(_TestFramework, "MockADPEnvironment");

      Assert.Equal(ADPEnableState.INVDIMENSIONING, ADPUtility.EnableState);
      Assert.Equal(0, reply.ReadInt32());
    }

    [Fact]
    public void ButtonClickedReachesTheHostWithDialogAndItem()
    {
      InvDialogCommTerm.Current.ButtonClicked(42, "IDC_BUTTON");

      Assert.Equal("ButtonClicked", _Host.Received[0].Item1);
      BinaryReader args = _Host.Received[0].Item2;
      Assert.Equal(42UL, args.ReadUInt64());
      Assert.Equal("IDC_BUTTON", args._ReadString());
    }

    [Fact]
    public void NotificationsGoUnderTheHostsMessageNames()
    {
      InvDialogCommTerm.Current.EditChanged(7, "IDC_EDIT", "12 mm");
      InvDialogCommTerm.Current.ItemProperties(7, "IDC_EDIT", "<PropertyObject/>");
      InvDialogCommTerm.Current.SelectionCleared(7, "IDC_SELECT");
      InvDialogCommTerm.Current.SelectButtonActivateFilter(7, "IDC_SELECT", "Faces");
      InvDialogCommTerm.Current.PanelAutoResize(7);
      InvDialogCommTerm.Current.HUDActiveIndication(7, null);

      // There are six calls but only five names, so one of the calls is expected to send nothing.
      Assert.Equal(new[] { "EditChanged", "ItemPropertiesChanged", "ExecuteCommand", "ExecuteCommand", "SizeChanged" },
        _Host.Received.ConvertAll(x => x.Item1));
      BinaryReader edit = _Host.Received[0].Item2;
      Assert.Equal(7UL, edit.ReadUInt64());
      Assert.Equal("IDC_EDIT", edit._ReadString());
      Assert.Equal("12 mm", edit._ReadString());
      BinaryReader clear = _Host.Received[2].Item2;
      clear.ReadUInt64();
      Assert.Equal("IDC_SELECT", clear._ReadString());
      Assert.Equal("ClearSelections", clear._ReadString());
      BinaryReader filter = _Host.Received[3].Item2;
      filter.ReadUInt64();
      filter._ReadString();
      Assert.Equal("ActivateFilter", filter._ReadString());
      // The Int32 1 is the numeric parameter, written ahead of the string one, just as
      // ExecuteCommand below writes 3 before "0;1;2".
      Assert.Equal(1, filter.ReadInt32());
      Assert.Equal("Faces", filter._ReadString());
    }

    [Fact]
    public void ExecuteCommandSendsItsParametersAndReturnsTheHostsReply()
    {
      _Host.Reply = w => w.Write(-1);

      BinaryReader reply = InvDialogCommTerm.Current.ExecuteCommand(3, "IDC_LIST", "ListSortCallback", 3, "0;1;2");

      BinaryReader args = _Host.Received[0].Item2;
      Assert.Equal(3UL, args.ReadUInt64());
      Assert.Equal("IDC_LIST", args._ReadString());
      Assert.Equal("ListSortCallback", args._ReadString());
      Assert.Equal(3, args.ReadInt32());
      Assert.Equal("0;1;2", args._ReadString());
      Assert.Equal(-1, reply.ReadInt32());
    }

    [Fact]
    public void HostAnswersAreReadBackIntoTheOutputs()
    {
      bool switched = false;
      _Host.Reply = w => w.Write(true);
      InvDialogCommTerm.Current.ActivateContext(5, "Sketch", ref switched);
      Assert.True(switched);

      _Host.Reply = w => w._WriteString("Extrusion 2");
      UIMNotifyEventOutput<string> name = new UIMNotifyEventOutput<string>() { Value = "Extrusion" };
      InvDialogCommTerm.Current.PreviewContextNameChange(5, "Feature", name);
      Assert.Equal("Extrusion 2", name.Value);
      // ActivateContext sent message 0, so the name change is message 1; its third argument is the
      // old value, not the host's answer.
      BinaryReader args = _Host.Received[1].Item2;
      args.ReadUInt64();
      args._ReadString();
      Assert.Equal("Extrusion", args._ReadString());
    }

    [Fact]
    public void EditingFinishedTakesTheHostsValidatedNameOrNullWhenItAnswersNothing()
    {
      UIMNotifyEventOutput<string> validated = new UIMNotifyEventOutput<string>();

      _Host.Reply = w => w._WriteString("Preset 1");
      InvDialogCommTerm.Current.EditingFinished(9, "IDC_NAME", "preset 1", validated);
      Assert.Equal("Preset 1", validated.Value);

      _Host.Reply = w => { };
      // An empty reply holds no count to read, and the output is expected to become null rather
      // than keep "Preset 1".
      InvDialogCommTerm.Current.EditingFinished(9, "IDC_NAME", "preset 1", validated);
      Assert.Null(validated.Value);
    }

    [Fact]
    public void CommandExecution2XmlWritesTheOnCommandExecutionObject()
    {
      int nParam = 2;

      // nParam 2 becomes numParam="2", and the attributes follow the order of the arguments.
      string xml = Utility.CommandExecution2Xml("IDC_LIST", "ListRowAdded", ref nParam, "0;1");

      Assert.Equal("<PropertyObject message_type=\"OnCommandExecution\" itemId=\"IDC_LIST\" commandName=\"ListRowAdded\" numParam=\"2\" strParam=\"0;1\" />", xml);
    }
  }
}
