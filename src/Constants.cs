/*
 * Shared text constants: a tab for indenting and a CRLF line break.
 */
namespace Autodesk.Inventor.UIModel.PropertyPanel
{
    internal static class Consts
    {
        public const string INDENT_STRING = "\t";
        public const string NEW_LINE = "\r\n";
    }
}
