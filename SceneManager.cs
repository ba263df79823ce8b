/*
 * Abstract base for a scene's lifecycle. The constructor gives the state manager a download wait
 * event whose readiness comes from IsDownloaded. Subclasses add IReady items through WaitFor. The
 * first time IsDownloaded finds every item ready, it calls StartScene once. SetUp unpauses, builds
 * the UI controller and the music and ambient audio sources, and creates the reward timer. Running
 * out of time pauses the registered pauseables. LetsGo disposes the collected disposables and the
 * asset loader before handing control to the activity.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities;
using Imagine.Activities3D;
using Imagine.Automation;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Mercury;
using UnityEngine;
using ILogger = Imagine.Interface.Framework.ILogger;
using IReady = Imagine.Mercury.IReady;
using Uniject;
using Uniject.Impl;
using Zenject;

public abstract class SceneManager : IDisposable, IDownloadable, ISceneManager
{
    private const float MAX_HABITAT_TIME = 100f;
    private const float LOCK_HABITAT_TIME = 90f;
    private const float WARNING_HABITAT_TIME = 75f;

    
    protected IEventBus _eventBus;
    private IRewardTimerFactory _timerFactory;
    private IUIFactory _uiFactory;
    protected RewardTimer _rewardTimer;
    protected IUIController _uiController;
    protected ILogger _logger;
    protected IAssetLoader _assetLoader;
    private IPauseableManager _pauseableManager;
    protected IAudioSourceFactory _audioSourceFactory;
    protected IAudioSourceManager _audioSourceManager;
    private Imagine.Activities.Activity _activity;

    protected List<IDisposable> _disposables;
    private bool _sceneStarted;

    public  abstract List<AssetBundleEnum> RequiredAssetBundles { get; }

    private List<IReady> _waitingFor = new List<IReady>();
    public IMediaElementLoader MediaElementLoader { get; private set; }

    protected SceneManager(IEventBus eventBus, IRewardTimerFactory timerFactory, IUIFactory uiFactory, IAssetLoader assetLoader, ILogger logger, IPauseableManager pauseableManager, IAudioSourceFactory audioSourceFactory, IAudioSourceManager audioSourceManager, Imagine.Activities.Activity activity, Imagine.Interface.Manager.IStateManager stateManager)
    {
        _eventBus = eventBus;
        _timerFactory = timerFactory;
        _uiFactory = uiFactory;
        _logger = logger;
        _assetLoader = assetLoader;
        _pauseableManager = pauseableManager;
        _audioSourceFactory = audioSourceFactory;
        _audioSourceManager = audioSourceManager;
        _activity = activity;
        // This runs before _disposables and the event subscription are set up, though _waitingFor
        // already exists from its initializer; with no items added, IsDownloaded reports ready.
        stateManager.WaitFor(new WaitEvent[] { Download() });

        _disposables = new List<IDisposable>();

        _eventBus.OnOutOfTime += OutOfTime;
    }

    public virtual void Dispose()
    {
        // Only unsubscribes; the collected disposables are released by LetsGo, not here.
        _eventBus.OnOutOfTime -= OutOfTime;
    }

    protected virtual void SetUp()
    {
        //unpause default state
        UnPause();
		
        _uiController = _uiFactory.Create(this);
        _audioSourceFactory.Get2DAudioSource(AudioSourceType.Music);
        _audioSourceFactory.Get2DAudioSource(AudioSourceType.Ambient);
    
        _rewardTimer = _timerFactory.Create(this, MAX_HABITAT_TIME, LOCK_HABITAT_TIME, WARNING_HABITAT_TIME);
    }

    public void Pause()
    {
        // Unlike OutOfTime, which pauses only the managers, this also stops scaled time.
        Time.timeScale = 0;
        _pauseableManager.Pause();
    }

    public void UnPause()
    {
        Time.timeScale = 1;
        _pauseableManager.Unpause();
    }

    public void LetsGo()
    {
        // The teardown comes first, so every collected disposable and the asset loader are
        // released before the activity continues.
        TearDown();

        _activity.LetsGo();
    }

    private void TearDown()
    {
        foreach (IDisposable disposable in _disposables)
        {
            disposable.Dispose();
        }

        _assetLoader.Dispose();
    }

    private void OutOfTime(object sender, EventArgs e)
    {
        _pauseableManager.Pause();
    }

    protected void WaitFor(IReady item)
    {
        _waitingFor.Add(item);
    }
    /// <summary>
    /// This getter has a side effect. With two items and one not ready, it returns false and
    /// nothing starts. Once both are ready, the first read calls StartScene, and later reads return
    /// true without starting it again.
    /// </summary>
    public bool IsDownloaded
    {
        get
        {
            bool ready = true;
            foreach (var item in _waitingFor)
            {
                if (!item.IsReady)
                {
                    ready = false;
                }
            }
            // Items added through WaitFor after the start can make this false again, but
            // StartScene never runs a second time.
            if (ready && !_sceneStarted)
            {
                _sceneStarted = true;
                StartScene();
            }
            return ready;
        }
    }

    protected abstract void StartScene();

    public DownloadWaitEvent Download()
    {
        return new DownloadWaitEvent(this);
    }

}
