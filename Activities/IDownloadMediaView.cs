/*
 * Contract for a view that shows download and extraction progress as nullable write-only values,
 * shows or hides itself, updates, and shows a failure with a retry callback.
 */
using System;
using UnityEngine;

namespace Imagine.Activities
{
    public interface IDownloadMediaView
    {
        int? DownloadProgress { set; }
        int? ExtractionProgress { set; }
        string LastQueued { set; }
        string HelpText { get; set; }
        void Update();
        void Show();
        void Hide();
        void ShowFailure(Action retryCallback, string message, string errorDetails = "");
        bool IsShowingError { get; }
    }
}
