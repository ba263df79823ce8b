/*
 * Lifestyle passed to container registration: either Singleton or Transient.
 */
namespace Agatha.Common.InversionOfControl
{
    public enum Lifestyle
    {
        Singleton,
        Transient
    }
}
