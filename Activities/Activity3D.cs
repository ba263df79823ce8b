/*
 * Holds the shared wait-for-scene-ready state for 3D activities: a subclass loads its scene
 * through LoadScene and then sends the state manager to WAIT_FOR_SCENE_READY_STATE. Objects
 * registered through RegisterIReady are polled on each interaction until all are ready. After
 * that, OnSceneReady is raised, the splash graphic is moved away and the scene's bundle is
 * unloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using UnityEngine;

namespace Imagine.Activities
{
    public abstract class Activity3D : Activity
    {
        protected Activity3D(ActivityDependencies dependencies) : base(dependencies) {}

        protected const int WAIT_FOR_SCENE_READY_STATE = 32164;
        public event Action OnSceneReady;

        protected IScene Scene;
        protected IGraphic SplashScreen;

        /// <summary>
        /// Filled by RegisterIReady; every entry must report IsReady before the wait can end.
        /// </summary>
        private List<IReady> _thingsToWaitFor = new List<IReady>();
        /// <summary>
        /// Only grows while nothing is registered, giving a frame-time fallback of about 10
        /// seconds.
        /// </summary>
        private float _secondsWaitedFor;

        protected virtual void UnloadBundle()
        {
            if(Scene != null)
                Scene.UnloadBundle();
        }

        protected void RaiseOnSceneReady()
        {
            OnSceneReady.RaiseAction();
        }

        public void RegisterIReady(IReady ready)
        {
            _thingsToWaitFor.Add(ready);
        }

        public abstract void LoadScene();

        [State(Activity3D.WAIT_FOR_SCENE_READY_STATE)]
        public void Intro_State()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    bool j = true;
                    if(_thingsToWaitFor.Any())
                    {
                        for(int i = 0, len = _thingsToWaitFor.Count; i < len; i++)
                            j &= _thingsToWaitFor[i].IsReady;
                    }
                    else
                    {
                        j = false;
                        _secondsWaitedFor += Time.deltaTime;
                    }
                    // With nothing registered j is false, so the state repeats until more than 10
                    // seconds of frame time have accumulated.
                    if(!j && _secondsWaitedFor <= 10)
                    {
                        StateManager.RepeatInteraction();
                    }
                    break;
                case 1:
                    RaiseOnSceneReady();
                    SplashScreen.Location = new QuaviTix.Point(-1000, -1000);
                    UnloadBundle();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
