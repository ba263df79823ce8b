namespace QuaviTix.Settings.Validation
{
    /// <summary>
    /// Represents an attribute that can participate in the validation framework.
    /// </summary>
    public interface IValidationAttribute
    {
        /// <summary>
        /// Builds a <see cref="ValidatorBase"/> implementation from the attribute settings.
        /// </summary>
        /// <returns>Fully realized ValidatorBase instance.</returns>
        ValidatorBase GetValidator();
    }
}
