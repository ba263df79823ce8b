namespace Uniject
{
    /// <summary>
    /// A button that carries the field whose text it submits; the press handler reads the text
    /// from FieldToSubmit.
    /// </summary>
    public class SubmitButton : Button
    {
        public InputField FieldToSubmit { get; set; }
    }
}
