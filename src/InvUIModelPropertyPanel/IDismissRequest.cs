namespace Autodesk.Inventor.UIModel.PropertyPanel
{
    /// <summary>
    /// Defines the class as being able to be dismissed when outside of the property panel.
    /// </summary>
    public interface IDismissRequest
    {
        /// <summary>
        /// This function is called when the class is being removed from outside of the property panel.
        /// </summary>
        void Destruct();
    }
}
