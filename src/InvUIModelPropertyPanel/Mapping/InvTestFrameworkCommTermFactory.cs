/*
 * Registers the "InvPropertyPanelTestFramework" terminal factory when constructed. Create builds
 * one InvTestFrameworkCommTerm from the first output channel it receives and returns that
 * instance's input channel on every call.
 */
using Autodesk.Inventor.IPC;

using System.Diagnostics.CodeAnalysis;

namespace Autodesk.Inventor.UIModel.PropertyPanel.TestFramework
{
  internal class InvTestFrameworkCommTermFactory : CommTermFactory
  {
    public InvTestFrameworkCommTermFactory()
        : base("InvPropertyPanelTestFramework")

    {
      Register();
    }

    public override IMessageChannel Create(IMessageChannel outputTransfer)
    {
      if (InvTestFrameworkCommTerm.Current == null)
        InvTestFrameworkCommTerm.Current = new InvTestFrameworkCommTerm(outputTransfer);

      return InvTestFrameworkCommTerm.Current.InputMessageTransfer;
    }
  }
}
