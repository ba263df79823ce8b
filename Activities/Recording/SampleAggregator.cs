/*
 * Collects audio levels in windows and, once a window holds NotificationThreshold samples, reports
 * that window's peak scaled between the lowest and highest levels seen so far, then starts a new
 * window while keeping the overall range.
 */
using System;
using QuaviTix.Extensions;

namespace Imagine.Activities.Recording
{
    class SampleAggregator
    {
        /// <summary>
        /// Because this starts at 0.2 and only grows, while the minimum starts at 0 and only
        /// shrinks, the divisor in Add stays at 0.2 or more and is never zero.
        /// </summary>
        float _maxAggregateValue = 0.2f;

        float _maxCurrentValue;

        float _minAggregateValue;

        uint _count;

        public event EventHandler<MaxSampleEventArgs> MaximumCalculated;

        /// <summary>
        /// While this is null no event is ever raised.
        /// </summary>
        public uint? NotificationThreshold { get; set; }

        public void Reset()
        {
            _count = 0;
            _maxCurrentValue = 0.0f;
        }

        public void Add(float value)
        {
            _maxCurrentValue = Math.Max(_maxCurrentValue, value);
            _minAggregateValue = Math.Min(_minAggregateValue, value);
            _maxAggregateValue = Math.Max(_maxAggregateValue, value);
            _count++;
            if (NotificationThreshold.HasValue && _count >= NotificationThreshold)
            {
                // Example: with minimum 0, overall maximum 0.5 and a window peak of 0.1, the
                // reported value is 0.1 / 0.5 = 0.2.
                MaximumCalculated.RaiseEvent(this,
                                             new MaxSampleEventArgs((_maxCurrentValue - _minAggregateValue)/
                                                                    (_maxAggregateValue - _minAggregateValue)));
                Reset();
            }
        }
    }

    public class MaxSampleEventArgs : EventArgs
    {
        [System.Diagnostics.DebuggerStepThrough]
        public MaxSampleEventArgs(float value)
        {
            this.Sample = value;
        }
        public float Sample { get; private set; }
    }
}
