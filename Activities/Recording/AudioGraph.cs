/*
 * Feeds sampled audio levels into a SampleAggregator and passes its MaximumCalculated event
 * straight through, so subscribers are registered on the aggregator itself.
 */
using System;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Recording
{
    /// <summary>
    /// Wrapper for audio sample data.
    /// </summary>
    public class AudioGraph
    {
        private readonly SampleAggregator _aggregator;

        public AudioGraph()
        {
            // By default a scaled peak is reported after every 100 samples; the
            // NotificationThreshold setter can change this.
            _aggregator = new SampleAggregator
            {
                NotificationThreshold = 100
            };
        }

        public event EventHandler<MaxSampleEventArgs> MaximumCalculated
        {
            add
            {
                _aggregator.MaximumCalculated += value;
            }
            remove
            {
                _aggregator.MaximumCalculated -= value;
            }
        }

        /// <summary>
        /// Only the level of each sample is used.
        /// </summary>
        public void OnSample(object sender, AudioSampledEventArgs e)
        {
            _aggregator.Add(e.Level);
        }

        public uint NotificationThreshold
        {
            set { _aggregator.NotificationThreshold = value; }
        }

        public bool HasCapturedAudio
        { get; private set; }

    }
}
