using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Inventor.IPC;

namespace Autodesk.Inventor.UIModel.PropertyPanel.Tests
{
  /// <summary>
  /// Inventor's end of a channel: keeps what the module sends and answers with Reply.
  /// </summary>
  class HostChannel : IMessageChannel
  {
    public List<Tuple<string, BinaryReader>> Received = new List<Tuple<string, BinaryReader>>();
    public Action<BinaryWriter> Reply = w => { };

    public byte[] SendMessage(string messageName, byte[] inputs)
    {
      // Each message keeps its own reader, so a test can read the arguments later in order. A null
      // inputs array would throw here.
      Received.Add(Tuple.Create(messageName, new BinaryReader(new MemoryStream(inputs))));
      MemoryStream stream = new MemoryStream();
      BinaryWriter writer = new BinaryWriter(stream);
      // The default Reply writes nothing, giving the module an empty reply.
      Reply(writer);
      writer.Flush();
      return stream.ToArray();
    }

    /// <summary>
    /// Sends a message on a channel as the host does, its arguments written in order.
    /// </summary>
    public static BinaryReader Send(IMessageChannel module, string messageName, params object[] args)
    {
      MemoryStream stream = new MemoryStream();
      BinaryWriter writer = new BinaryWriter(stream);
      foreach (object arg in args)
        writer._Write(arg);
      // The reply reader starts at offset 0 of the returned bytes.
      return new BinaryReader(new MemoryStream(module.SendMessage(messageName, stream.ToArray())));
    }
  }
}
