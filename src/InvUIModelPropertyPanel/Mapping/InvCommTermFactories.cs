/*
 * Builds the "InvDialog" communication terminal. Constructing the factory registers it, and every
 * Create call returns the input channel of one shared InvDialogCommTerm, which the first call
 * builds from its output channel.
 */
using System.Diagnostics.CodeAnalysis;

namespace Autodesk.Inventor.UIModel.PropertyPanel
{
  #region InvDialogCommTermFactory

  class InvDialogCommTermFactory : IPC.CommTermFactory
  {
    public InvDialogCommTermFactory() : base("InvDialog")
    {
      Register();
    }

    public override IPC.IMessageChannel Create(IPC.IMessageChannel outputTransfer)
    {
      if (InvDialogCommTerm.Current is null)
        InvDialogCommTerm.Current = new InvDialogCommTerm(outputTransfer);

      return InvDialogCommTerm.Current.InputMessageTransfer;
    }
  }

  #endregion InvDialogCommTermFactory
}
