using System;
using Imagine.Services.RequestsAndResponses.Unity;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using UnityEngine;

#if UNITY_ANDROID

namespace Assets.Plugins.Uniject.Implementation
{
    public class AndroidUrlUpdateNotifier : MonoBehaviour, IDisposable, global::Uniject.IUrlUpdateNotifier
    {
        private readonly IApplication _application;
        private static string _lastUrl;

        public AndroidUrlUpdateNotifier(IApplication application)
        {
            if (application == null)
                throw new ArgumentNullException("application");

            _application = application;
            _application.WindowActivated += ApplicationOnWindowActiviated;
            CheckUrl();
        }

        public event EventHandler<global::Uniject.UrlEventArgs> UrlChanged;

        public void Dispose()
        {
            if (_application != null)
                _application.WindowActivated -= ApplicationOnWindowActiviated;
        }

        private void ApplicationOnWindowActiviated(object sender, EventArgs e)
        {
            CheckUrl();
        }

        private void CheckUrl()
        {
            if (!string.IsNullOrEmpty(_lastUrl))
                Start();
        }

        public void Start()
        {
            UrlChanged.RaiseEvent(this, new global::Uniject.UrlEventArgs(_lastUrl));
        }

        public void SetURL(string url)
        {
            _lastUrl = url;
            Start();
        }
    }
}
#endif
