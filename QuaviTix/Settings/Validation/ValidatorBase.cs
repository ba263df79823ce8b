namespace QuaviTix.Settings.Validation
{
    /// <summary>
    /// Base of the validators that validation attributes build (IValidationAttribute.GetValidator).
    /// </summary>
    public abstract class ValidatorBase
    {
    }
}
