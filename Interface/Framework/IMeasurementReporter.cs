/*
 * Reports an integer measurement against a given set of standards.
 */
namespace Imagine.Interface.Framework
{
    public interface IMeasurementReporter
    {
        void Report(int measurement, MeasurementStandards standards);
    }
}
