/*
 * Command name strings used to name actions and notifications for panel items: copy actions,
 * select-button actions, HUD keyboard and position requests, RVEC value and tolerance queries,
 * list editing and row events, child button clicks, and the end of editor editing. Each constant
 * holds a distinct literal string.
 */
namespace Autodesk.Inventor.UIModel.PropertyPanel
{
    internal static class ItemCommands
    {
        /// <summary>
        /// Copy actions for one item or for all items.
        /// </summary>
        public const string ITEM_COPY = "CM_COPY";
        public const string ITEM_COPY_ALL = "CM_COPY_ALL";

        /// <summary>
        /// Select-button commands: clearing the selection, activating the filter, and asking for
        /// the button's colour.
        /// </summary>
        public const string SELECTBUTTON_CLEAR_SELECTION_CMD = "ClearSelections";
        public const string SELECTBUTTON_ACTIVATE_FILTER_CMD = "ActivateFilter";
        public const string SELECTBUTTON_GET_COLOR = "SelectButtonGetColor";

        /// <summary>
        /// HUD requests for a Tab key press and for the HUD position.
        /// </summary>
        public const string HUD_TAB_KEYDOWN = "HUDTabKeyDown";
        public const string GET_HUD_POSITION = "GetHUDPosition";

        /// <summary>
        /// RVEC commands for parameters, full value and tolerance. The values mix casing styles,
        /// such as "RVEC" and "Rvec", so any literal compared against them must match exactly.
        /// </summary>
        public const string RVEC_PARAMETERS_CMD = "RVECParameters";
        public const string RVEC_FULL_VALUE_CMD = "RVECFullValue";
        public const string RVEC_IS_VALUE_TOLERANCED_CMD = "IsRVECValueToleranced";
        public const string RVEC_SET_IS_VALUE_TOLERANCED_CMD = "SetIsRVECValueToleranced";
        public const string RVEC_TOLERANCE_VALUE_CMD = "RVECToleranceValue";
        public const string RVEC_LOAD_TOLERANCE_VALUE_CMD = "LoadRVECToleranceValue";
        public const string RVEC_CHANGE_DIRVENDIMENSION_CMD = "RVECChangeDrivenDimension";
        public const string RVEC_NOT_DRIVEN = "RvecNotDriven";

        /// <summary>
        /// RVEC queries for formatted text and for an evaluated result.
        /// </summary>
        public const string RVEC_GET_FORMATTEDTEXT = "RvecGetFormattedText";
        public const string RVEC_GET_EVALUATED_RESULT = "RvecGetEvaluatedResult";

        /// <summary>
        /// List events covering row add, click, edit start and end, delete, active-row change, cell
        /// value change, hover change, group selection, and the sort callback.
        /// </summary>
        public const string LIST_Add_ROW_CLICKED = "ListAddRowClick";
        public const string LIST_ROW_BUTTON_CLICKED = "ListRowClicked";
        public const string LIST_BEGIN_EDIT = "ListBeginEdit";
        public const string LIST_END_EDIT = "ListEndEdit";
        public const string LIST_ROW_ADDED = "ListRowAdded";
        public const string LIST_ROW_DELETED = "ListRowDeleted";
        public const string LIST_ROW_ACIVEROWCHANGED = "ListActiveRowChanged";
        public const string LIST_CELLVALUE_CHANGED = "ListCellValueChanged";
        public const string LIST_HOVERING_ROW_CHANGED = "HoveringRowChanged";
        public const string LIST_SELECTEDGROUP_CHANGED = "ListSelectedGroupChanged";
        public const string LIST_SORT_CALLBACK = "ListSortCallback";

        /// <summary>
        /// A click on a child button of an item.
        /// </summary>
        public const string CHILD_BUTTON_CLICKED = "ChildButtonClicked";

        /// <summary>
        /// Notice that an editor has finished editing.
        /// </summary>
        public const string EDITOR_EDITING_FINISHED = "EditorEditingFinished";
    }
}
