/*
 * Grades an integer measurement against three cutoffs and logs it as optimal, acceptable,
 * suboptimal or unacceptable, with LowerIsBetter setting which way the comparisons run. The two
 * worst grades also log the standards themselves.
 */
using Imagine.Interface.Framework;

namespace Imagine.Activities {
    public class MeasurementReporter : IMeasurementReporter {
        private readonly ILogger _logger;

        public MeasurementReporter(ILogger logger) {
            _logger = logger;
        }

        /// <summary>
        /// Reports the measurement made on the level given the MeasurementStandards
        /// </summary>
        public void Report(int measurement, MeasurementStandards standards) {
            // Tiers are tested best first with strict comparisons, so a value equal to a cutoff
            // drops to the next tier: with LowerIsBetter and cutoffs 10, 20 and 30, a measurement
            // of 10 logs Acceptable and 35 logs Unacceptable.
            if (standards.LowerIsBetter && measurement < standards.OptimalCutoff || !standards.LowerIsBetter && measurement > standards.OptimalCutoff) {
                _logger.InfoMeasurement(string.Format("Optimal {0} ({1}).", standards.Description ,standards.Units), measurement);
            }
            else if (standards.LowerIsBetter && measurement < standards.AcceptableCutoff || !standards.LowerIsBetter && measurement > standards.AcceptableCutoff) {
                _logger.InfoMeasurement(string.Format("Acceptable {0} ({1}).", standards.Description, standards.Units), measurement);
            }
            else if (standards.LowerIsBetter && measurement < standards.SubOptimalCutoff || !standards.LowerIsBetter && measurement > standards.SubOptimalCutoff) {
                _logger.WarningMeasurement(string.Format("Suboptimal {0} ({1}).", standards.Description, standards.Units), measurement);
                _logger.Info(standards.ToString(), false);
            }
            else {
                _logger.ErrorMeasurement(string.Format("Unacceptable {0} ({1}).", standards.Description, standards.Units), measurement);
                _logger.Info(standards.ToString(), false);
            }

        }
    }
}
