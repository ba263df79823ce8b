using QuaviTix;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// An immediate-mode GUI object (window, label, button, field...) drawn by the window
    /// controller. Its type decides how it is drawn; a disabled object is drawn but takes no input.
    /// </summary>
    public abstract class GuiObject
    {
        protected GuiObject()
        {
            Enabled = true;
        }

        public GuiObjectType GuiObjectType { get; protected set; }

        public virtual Rect Rect { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// The name the window gives this object.
        /// </summary>
        public string Name { get; set; }
    }
}
