/*
 * Produces a sequence of wait times that rise from a start value to an end value along a logistic
 * S-curve spread over a fixed number of steps. Each read of Next advances one step and returns
 * that step's value. Once every step is used, Next keeps returning the last value.
 */
using System;

namespace Assets.Source.Framework.ServerCommunication
{
    public class RetryBackoff
    {
        private const double MaxWaitMin = 30.0;
        private const double MinWaits = 1.0;
        private const double ms = 1000.0;
        private double _Startms;
        private int _NumSteps;
        private double _Endms;
        private int _CurrentStep;
        private double _boundary;
        private double _Currentms;

        /// <summary>
        /// The constructor replays steps up to currentStep so a backoff can resume partway through;
        /// currentStep equal to numSteps is accepted.
        /// </summary>
        public RetryBackoff(double startms, int numSteps, double endms, int currentStep = 0, double boundary = 6.0)
        {
            if (numSteps < currentStep)
            {
                throw new ArgumentException("current step must be less than numSteps", "currentStep");
            }

            _Startms = startms;
            _NumSteps = numSteps;
            _Endms = endms;
            _CurrentStep = 0;
            _boundary = boundary;
            while (_CurrentStep < currentStep)
            {
                IncrementStep();
            }
        }

        private void IncrementStep()
        {
            if (_CurrentStep < _NumSteps)
            {
                // Maps the step index linearly onto [-boundary, boundary] and normalises the
                // sigmoid so the first step gives exactly startms and the last exactly endms. For
                // example, startms 1000, endms 5000, three steps and boundary 6 give 1000, 3000,
                // 5000.
                var step = -_boundary + 2.0 * _boundary * _CurrentStep / (_NumSteps - 1);
                var lowerSigmoid = 1.0 / (1.0 + Math.Exp(Math.Abs(_boundary)));
                var higherSigmoid = 1.0 / (1.0 + Math.Exp(-step));
                var step_y = (higherSigmoid - lowerSigmoid) / (1.0 - 2.0 * lowerSigmoid);

                _Currentms = step_y * (_Endms - _Startms) + _Startms;
                _CurrentStep++;
            }
        }

        public double Next
        {
            get
            {
                IncrementStep();
                return _Currentms;
            }
        }
    }
}
