/*
 * Adapts a Unity GameObject to the engine-neutral GameObjectBase. Unless one is already present,
 * the constructor attaches a bridge MonoBehaviour whose Unity callbacks forward to this wrapper:
 * Update, OnDestroy, application pause and quit, move, fade and resize messages, and OnGUI for the
 * GUI variant. It also wraps the transform and any mesh or line renderer. Properties pass straight
 * through to the Unity object. Find and FindChildren wrap each match in a new UnityGameObject
 * sharing the same component provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Primitives;
using UnityEngine;
using Zenject;

namespace Uniject.Impl
{
    public class UnityGameObject : GameObjectBase
    {
        public System.Object ILObject;

        private readonly GameObject _gameObject;

        private readonly UnityComponentProvider _unityComponentProvider;

        /// <summary>
        /// guiEnabled picks the bridge variant and matters only when no bridge exists yet, since
        /// GetComponent also finds the GUI subclass.
        /// </summary>
        public UnityGameObject(GameObject gameObject, UnityComponentProvider unityComponentProvider, [InjectOptional] bool guiEnabled = false)
        {
            this._gameObject = gameObject;
            this._unityComponentProvider = unityComponentProvider;
            if (_gameObject.GetComponent<UnityGameObjectBridge>() == null)
            {
                if (guiEnabled == true)
                {
                    gameObject.AddComponent<UnityGameObjectGuiBridge>().Wrapping = this;
                }
                else
                {
                    gameObject.AddComponent<UnityGameObjectBridge>().Wrapping = this;
                }
            }

            this.Transform = new UnityTransform(this, gameObject);

            // Renderers of any other kind leave Renderer unset here.
            if (_gameObject.GetComponent<Renderer>() != null)
            {
                if (_gameObject.GetComponent<Renderer>() is MeshRenderer)
                {
                    this.Renderer = new UnityMeshRenderer(this, gameObject);
                }
                else if (_gameObject.GetComponent<Renderer>() is LineRenderer)
                {
                    this.Renderer = new UnityLineRenderer(this,gameObject);
                }
            }
        }

        public override object GameObjectImpl
        {
            get { return _gameObject; }
        }

        public override void DontDestroyOnLoad()
        {
            UnityEngine.Object.DontDestroyOnLoad(_gameObject);
        }

        public override void Destroy(float time = 0)
        {
            // The base teardown runs before the Unity object is handed to Unity for destruction.
            base.Destroy(time);
            // A zero time destroys the object at once; any other time is passed on as the delay.
            if (time == 0)
            {
                UnityEngine.Object.Destroy(_gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(_gameObject, time);
            }
        }

        public override bool Active
        {
            get { return _gameObject.activeSelf; }
            set { _gameObject.SetActive(value); }
        }

        public override string Name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        public override int Layer
        {
            get { return _gameObject.layer; }
            set { _gameObject.layer = value; }
        }

        public override string Tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        protected override T AddComponent<T>()
        {
            // The shared provider creates each component. One that is a UnityRenderer also
            // replaces the Renderer property, so the most recently added renderer wins.
            T component = _unityComponentProvider.CreateComponent<T>(this, _gameObject);

            var renderer = component as UnityRenderer;

            if (renderer != null)
                this.Renderer = renderer;

            return component;
        }

        /// <summary>
        /// GameObject.Find searches the whole scene, not just this object's children, and each call
        /// returns a fresh wrapper around the match.
        /// </summary>
        public override GameObjectBase Find(string name)
        {
            var childGameObject = GameObject.Find(name);

            if (childGameObject != null)
            {
                // A found object that was wrapped before already has a bridge, so no second one is
                // added; a new bridge here is the non-GUI kind.
                return new UnityGameObject(childGameObject, this._unityComponentProvider);
            }

            return null;
        }

        public override List<GameObjectBase> FindChildren(string nameContains = "")
        {
            var children = new List<GameObjectBase>();
            if(_gameObject == null)
            {
                return children;
            }

            // Iterating a Transform yields only its direct children, so grandchildren are skipped;
            // an empty nameContains matches every child.
            foreach (Transform transform in _gameObject.transform)
            {
                if (string.IsNullOrEmpty(nameContains) || transform.gameObject.name.Contains(nameContains))
                {
                    var gameObjectBase = new UnityGameObject(transform.gameObject, this._unityComponentProvider);
                    children.Add(gameObjectBase);
                }
            }
            return children;
        }
    }

    
    /// <summary>
    /// Sits on the Unity object so engine callbacks reach the wrapper. Wrapping is assigned just
    /// after AddComponent, so every forward checks it for null.
    /// </summary>
    public class UnityGameObjectBridge : MonoBehaviour
    {
        public object ILObject { get { return Wrapping.ILObject; } }

        public UnityGameObjectBridge() { }

        public UnityGameObject Wrapping;

        /// <summary>
        /// Unity calls this when the object is destroyed, so the wrapper's Destroy runs with the
        /// default zero time.
        /// </summary>
        public void OnDestroy()
        {
            if (Wrapping != null)
                Wrapping.Destroy();
        }

        public void Update()
        {
            if (Wrapping != null)
                Wrapping.Update();
        }

        void OnApplicationQuit()
        {
            if (Wrapping != null)
                Wrapping.OnApplicationQuit();
        }

        void OnApplicationPause(Boolean pause)
        {
            if (Wrapping != null)
                Wrapping.OnApplicationPause(pause);
        }

        void OnMoveCompleted()
        {
            if (Wrapping != null)
                Wrapping.OnMoveCompleted();
        }

        void OnFadeUpdated(Single currentOpacity)
        {
            if (Wrapping != null)
                Wrapping.OnFadeUpdated(currentOpacity);
        }

        void OnFadeCompleted()
        {
            if (Wrapping != null)
                Wrapping.OnFadeCompleted();
        }

        void OnResizeCompleted()
        {
            if (Wrapping != null)
                Wrapping.OnResizeCompleted();
        }
    }

    /// <summary>
    /// Only objects created with guiEnabled get this subclass, so only they have an OnGUI method
    /// for Unity to call each GUI pass.
    /// </summary>
    public class UnityGameObjectGuiBridge : UnityGameObjectBridge
    {
        public UnityGameObjectGuiBridge() { }

        public void OnGUI()
        {
            if(Wrapping != null)
                Wrapping.OnGUI();
        }
    }
}
