/*
 * Declares a single web request: start, success and failure events, and a completion task that
 * yields the client. It exposes progress and done state, an error string, the response as text,
 * bytes, texture, audio clip, movie or asset bundle, and the response headers.
 */
using QuaviTix.Tasks;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IWebClient
    {
        event EventHandler<WebClientArgs> OnStart;
        event EventHandler<WebClientArgs> OnSuccess;
        event EventHandler<WebClientArgs> OnFailure;
        Task<IWebClient> CompletionTask { get; }
        bool IsDone { get; }
        string Error { get; }
        ITexture2D Texture { get; }
        ITexture2D NonReadableTexture { get; }
        IAudioClip AudioClip { get; }
        string Text { get; }
        IMovieTexture Movie { get; }
        IAssetBundle AssetBundle { get; }
        byte[] Bytes { get; }
        float Progress { get; }
        Dictionary<string, string> ResponseHeaders { get; }
        void Dispose();
    }
}
