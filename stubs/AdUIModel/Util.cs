// Stand-in for Autodesk's AdUIModel (Autodesk.UIModel.Util): the framework's helpers. Plain: they keep
// what they are given; nothing is persisted or measured.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Autodesk.UIModel.Util
{
  public interface ICmdPanelHelper
  {
    void HookPanelEvents(CmdPanel panel);
  }

  public static class CmdPanelUtility
  {
    // Handed in by the module that hosts the panels.
    public static ICmdPanelHelper Helper { get; set; }
  }

  public static class AssertUtil
  {
    public static void WriteLine(string message)
    {
      Debug.WriteLine(message);
    }
  }

  /// <summary>
  /// Hands out ids for the items that are created at run time.
  /// </summary>
  public static class UIMItemIDProvider
  {
    static int _Next;

    public static string NewId()
    {
      return "UIM_ITEM_" + (++_Next);
    }

    public static void Reset()
    {
      _Next = 0;
    }
  }

  /// <summary>
  /// Which items of which panels the user has clicked since they were highlighted as new.
  /// </summary>
  public class PanelHighlightStates
  {
    HashSet<string> _Clicked = new HashSet<string>();

    public static PanelHighlightStates Instance { get; } = new PanelHighlightStates();

    public bool IsHighlightPPanel { get; set; } = true;
    public string CustomizationFolder { get; private set; }
    public List<string> Keys { get; private set; } = new List<string>();

    public static string GenerateKey(string dialogName, string controlName)
    {
      return dialogName + "|" + controlName;
    }

    public static void Initialize(string customizationFolder, List<string> keys)
    {
      Instance.CustomizationFolder = customizationFolder;
      Instance.Keys = keys;
    }

    public bool IsClicked(string dialogName, string controlName)
    {
      return _Clicked.Contains(GenerateKey(dialogName, controlName));
    }

    public void RegisterClick(string dialogName, string controlName, bool clicked)
    {
      if (clicked)
        _Clicked.Add(GenerateKey(dialogName, controlName));
      else
        _Clicked.Remove(GenerateKey(dialogName, controlName));
    }
  }

  public static class VisualTreeHelperEx
  {
    /// <summary>
    /// The first element of type T under parent whose DataContext is data.
    /// </summary>
    public static T FindElementByData<T>(DependencyObject parent, object data) where T : FrameworkElement
    {
      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
      {
        DependencyObject child = VisualTreeHelper.GetChild(parent, i);
        if (child is T element && element.DataContext == data)
          return element;
        T found = FindElementByData<T>(child, data);
        if (found != null)
          return found;
      }
      return null;
    }
  }

  /// <summary>
  /// Keeps the keyboard focus where it is while it lives.
  /// </summary>
  public class KeyboardFocusBlocker : IDisposable
  {
    IInputElement _Focused = Keyboard.FocusedElement;

    public void Dispose()
    {
      if (_Focused != null && Keyboard.FocusedElement != _Focused)
        Keyboard.Focus(_Focused);
    }
  }

  /// <summary>
  /// Tells whether a keyboard event was handled while it was monitored.
  /// </summary>
  public class UIKeyboardEventMonitor
  {
    RoutedEvent _Event;

    public static UIKeyboardEventMonitor Current { get; } = new UIKeyboardEventMonitor();

    public bool? KeyboardEventHandled { get; private set; }

    public void BeginMonitoringKeyboardEvent(RoutedEvent routedEvent)
    {
      _Event = routedEvent;
      KeyboardEventHandled = null;
      EventManager.RegisterClassHandler(typeof(UIElement), routedEvent, new KeyEventHandler(_OnKeyEvent), true);
    }

    public void EndMonitoringKeyboardEvent()
    {
      _Event = null;
    }

    void _OnKeyEvent(object sender, KeyEventArgs e)
    {
      if (_Event != null && e.RoutedEvent == _Event)
        KeyboardEventHandled = e.Handled;
    }
  }

  public class CmdSettingsCoordinator
  {
    public static CmdSettingsCoordinator Instance { get; } = new CmdSettingsCoordinator();

    // Command settings are not persisted here.
    public void LoadCmdSettings()
    {
    }

    public void SaveAllCommandSettings(UIMCmdPanel panel)
    {
    }
  }

  /// <summary>
  /// The items' UI states kept from one session of a command to the next.
  /// </summary>
  public static class AdUIStates
  {
    static Dictionary<string, Dictionary<string, Visibility>> _Cached = new Dictionary<string, Dictionary<string, Visibility>>();

    public static void CacheUIStates(UIMCmdPanel panel)
    {
      Dictionary<string, Visibility> states = new Dictionary<string, Visibility>();
      panel.ForEach(x =>
      {
        if (x.UIStateCacheable && !string.IsNullOrEmpty(x.Id))
          states[x.Id] = x.Visibility;
      });
      _Cached[panel.DialogName ?? string.Empty] = states;
    }

    public static void RestoreCachedUIStates(UIMCmdPanel panel)
    {
      Dictionary<string, Visibility> states;
      if (!_Cached.TryGetValue(panel.DialogName ?? string.Empty, out states))
        return;
      panel.ForEach(x =>
      {
        Visibility visibility;
        if (x.Id != null && states.TryGetValue(x.Id, out visibility))
          x.Visibility = visibility;
      });
    }

    public static void RemoveCachedUIStates()
    {
      _Cached.Clear();
    }
  }

  public class AdPersistUIStates
  {
    // UI states are not persisted here.
    public void Persist(UIMCmdPanel panel)
    {
    }
  }

  /// <summary>
  /// Analytics of the preset control: a plain stand-in that sends nothing anywhere.
  /// </summary>
  public static class ADPUtil
  {
    public static void PP_Preset_ActivatedBuiltInPresets(CmdPanel panel, string adpName, bool dirty)
    {
    }

    public static void PP_Preset_ShowBuiltInPresets(CmdPanel panel, bool show)
    {
    }
  }
}
