// Stand-in for Autodesk's InventorIPC (Autodesk.Inventor.IPC): the message channel between Inventor and its .NET modules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Autodesk.Inventor.IPC
{
  public interface IMessageChannel
  {
    // One way a message goes: its name and its argument bytes in, the reply bytes out.
    byte[] SendMessage(string messageName, byte[] inputs);
  }

  public abstract class CommTermFactory
  {
    private static readonly Dictionary<string, CommTermFactory> _Factories = new Dictionary<string, CommTermFactory>();

    protected CommTermFactory(string name)
    {
      Name = name;
    }

    public string Name { get; }

    // A later factory with the same name replaces the earlier one.
    public void Register()
    {
      _Factories[Name] = this;
    }

    // The host looks a factory up by name: null when none is registered.
    public static CommTermFactory Find(string name)
    {
      CommTermFactory factory;
      return _Factories.TryGetValue(name, out factory) ? factory : null;
    }

    public abstract IMessageChannel Create(IMessageChannel outputTransfer);
  }

  public delegate void MessageHandler(string messageName, BinaryReader inputs, BinaryWriter replies);

  [AttributeUsage(AttributeTargets.Method)]
  public class MessageHandlerExAttribute : Attribute
  {
  }

  public abstract class CommTermEx
  {
    private readonly Dictionary<string, MessageHandler> _Handlers = new Dictionary<string, MessageHandler>();
    private readonly IMessageChannel _OutputMessageChannel;

    protected CommTermEx(IMessageChannel outputMessageChannel)
    {
      _OutputMessageChannel = outputMessageChannel;
      InputMessageTransfer = new _InputChannel(this);
    }

    // The channel the host sends on: each message goes to the handler registered under its name.
    public IMessageChannel InputMessageTransfer { get; }

    // Maps every [MessageHandlerEx] instance method of the derived class by its name.
    protected void Register()
    {
      MethodInfo[] methods = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      foreach (MethodInfo method in methods)
      {
        // Check the attribute first: other methods may name WPF types in their signatures.
        if (method.IsDefined(typeof(MessageHandlerExAttribute), true))
        {
          RegisterHandler(method.Name, _MakeHandler(method));
        }
      }
    }

    protected void RegisterHandler(string messageName, MessageHandler handler)
    {
      _Handlers[messageName] = handler;
    }

    // Writes the arguments to the host's channel and returns its reply.
    protected BinaryReader _SendMessage(string messageName, object[] args)
    {
      MemoryStream stream = new MemoryStream();
      BinaryWriter writer = new BinaryWriter(stream);
      foreach (object arg in args)
      {
        writer._Write(arg);
      }
      writer.Flush();

      byte[] reply = _OutputMessageChannel.SendMessage(messageName, stream.ToArray());
      return new BinaryReader(new MemoryStream(reply ?? new byte[0]));
    }

    // Reads the method's parameters in order from the inputs; a BinaryWriter parameter gets the replies.
    private MessageHandler _MakeHandler(MethodInfo method)
    {
      ParameterInfo[] parameters = method.GetParameters();
      return (messageName, inputs, replies) =>
      {
        object[] args = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
          Type type = parameters[i].ParameterType;
          args[i] = type == typeof(BinaryWriter) ? replies : inputs._ReadValue(type);
        }
        // DoNotWrapExceptions: the handler's own exception surfaces, not a TargetInvocationException.
        method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
      };
    }

    private void _Dispatch(string messageName, BinaryReader inputs, BinaryWriter replies)
    {
      _Handlers[messageName](messageName, inputs, replies);
    }

    private class _InputChannel : IMessageChannel
    {
      private readonly CommTermEx _Owner;

      public _InputChannel(CommTermEx owner)
      {
        _Owner = owner;
      }

      public byte[] SendMessage(string messageName, byte[] inputs)
      {
        MemoryStream stream = new MemoryStream();
        BinaryWriter replies = new BinaryWriter(stream);
        _Owner._Dispatch(messageName, new BinaryReader(new MemoryStream(inputs ?? new byte[0])), replies);
        replies.Flush();
        return stream.ToArray();
      }
    }
  }

  // One encoding for both sides of the channel.
  public static class BinaryReaderWriterExtensions
  {
    // Int32 char count, then UTF-16LE chars.
    public static string _ReadString(this BinaryReader r)
    {
      int count = r.ReadInt32();
      return Encoding.Unicode.GetString(r.ReadBytes(count * 2));
    }

    // A null string is written as empty.
    public static void _WriteString(this BinaryWriter w, string s)
    {
      s = s ?? string.Empty;
      w.Write(s.Length);
      w.Write(Encoding.Unicode.GetBytes(s));
    }

    public static void _Write(this BinaryWriter w, object value)
    {
      switch (value)
      {
        case null:
          // A null string or collection is written as an empty one: count 0.
          w.Write(0);
          break;
        case string s:
          w._WriteString(s);
          break;
        case bool b:
          w.Write(b);
          break;
        case int i:
          w.Write(i);
          break;
        case UInt32 u:
          w.Write(u);
          break;
        case Int64 l:
          w.Write(l);
          break;
        case UInt64 ul:
          w.Write(ul);
          break;
        case double d:
          w.Write(d);
          break;
        case IDictionary<string, string> dictionary:
          w.Write(dictionary.Count);
          foreach (KeyValuePair<string, string> pair in dictionary)
          {
            w._WriteString(pair.Key);
            w._WriteString(pair.Value);
          }
          break;
        case IEnumerable items:
          List<object> elements = new List<object>();
          foreach (object item in items)
          {
            elements.Add(item);
          }
          w.Write(elements.Count);
          foreach (object element in elements)
          {
            w._Write(element);
          }
          break;
        default:
          throw new NotSupportedException("Cannot write a " + value.GetType().FullName + " to the channel.");
      }
    }

    // Int32 count, then that many elements of the given type.
    public static ICollection<object> _ReadArray(this BinaryReader r, Type elementType)
    {
      int count = r.ReadInt32();
      List<object> elements = new List<object>(count);
      for (int i = 0; i < count; i++)
      {
        elements.Add(r._ReadValue(elementType));
      }
      return elements;
    }

    internal static object _ReadValue(this BinaryReader r, Type type)
    {
      if (type == typeof(UInt64))
      {
        return r.ReadUInt64();
      }
      if (type == typeof(Int64))
      {
        return r.ReadInt64();
      }
      if (type == typeof(string))
      {
        return r._ReadString();
      }
      if (type == typeof(bool))
      {
        return r.ReadBoolean();
      }
      if (type == typeof(int))
      {
        return r.ReadInt32();
      }
      if (type == typeof(UInt32))
      {
        return r.ReadUInt32();
      }
      if (type == typeof(double))
      {
        return r.ReadDouble();
      }
      throw new NotSupportedException("Cannot read a " + type.FullName + " from the channel.");
    }
  }

  public static class ModuleInterface
  {
    public static class CmdService
    {
      // Inventor's command service can't be had here: no command has an image (nothing is drawn).
      public static Uri GetCmdImage(string cmdId, bool large)
      {
        return null;
      }
    }
  }
}
