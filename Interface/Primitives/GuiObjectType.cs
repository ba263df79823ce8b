namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// The kind of an immediate-mode GUI object, which decides how the window controller draws it.
    /// </summary>
    public enum GuiObjectType
    {
        Window,
        Label,
        Button,
        SplitButton,
        CheckBox,
        TextField,
        PasswordField,
        TextArea,
        ScrollView,
        SelectionList,
    }
}
