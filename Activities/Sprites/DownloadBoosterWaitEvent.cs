using System;
using System.Linq;
using Imagine.Interface.Event;

namespace Imagine.Activities.Sprites
{
    public class DownloadBoosterWaitEvent : DownloadWaitEvent
    {
        private readonly Booster _booster;

        public DownloadBoosterWaitEvent(Booster booster) : base(booster)
        {
            _booster = booster;
        }

        public override bool IsFinished
        {
            get
            {
                // A failed download throws its error. Otherwise not finished until the booster has
                // a media set; after that, finished only when every one of its loaders reports
                // its download as done.
                if (_booster.DownloadTask.IsFaulted)
                    throw new InvalidOperationException("Booster download failed.", _booster.DownloadTask.Exception);
                if (_booster.MediaSet == null)
                    return false;

                return _booster.MediaElementLoaders.All(md => md.CheckDownloadStatus());
            }
        }

        public override void Interrupt()
        {
        }
    }
}
