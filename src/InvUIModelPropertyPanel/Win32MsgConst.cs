using System;

namespace Autodesk.Inventor.UIModel.PropertyPanel
{
    /// <summary>
    /// Win32 message IDs. For the full list see https://docs.microsoft.com/en-us/windows/win32/winmsg.
    /// </summary>
    public static class WIN32_MSG_IDs
    {
        /// <summary>
        /// Values follow the Win32 message numbering and must stay fixed.
        /// </summary>
        public const Int32 WM_SETFOCUS = 0x0007;
        public const Int32 WM_KILLFOCUS = 0x0008;
    }
}
