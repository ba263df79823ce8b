/*
 * Abstract base for buttons that can be bought only when the student has enough booster bits and a
 * high enough level. The constructor subscribes to the event bus's student data update. Each
 * update recomputes both lock flags from the new booster bits and level, then calls the subclass's
 * UpdateButton to redraw. Dispose detaches that handler. Purchasable combines the two locks with
 * the sold-out flag, and the Unity hook methods do nothing here.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using UnityEngine;
using ILogger = Imagine.Interface.Framework.ILogger;

namespace Imagine.Mercury
{
    public abstract class ButtonController : IDisposable, IMonoBehaviourHookReceiver
    {
        protected IEventBus _eventBus;
        protected IAnalytics _analytics;
        protected IColors _colors;

        protected int _price;
        protected int _levelReq;

        /// <summary>
        /// Both locks start true, so Purchasable is false until the first student data update
        /// arrives.
        /// </summary>
        protected bool _levelLocked = true;
        protected bool _boosterBitsLocked = true;
        /// <summary>
        /// Nothing in this class sets the sold-out flag; it stays false unless a subclass writes
        /// it.
        /// </summary>
        protected bool _soldOut;

        public bool LevelLocked
        {
            get { return _levelLocked; }
        }
        public bool BoosterBitsLocked
        {
            get { return _boosterBitsLocked; }
        }
        public bool SoldOut
        {
            get { return _soldOut; }
        }
        public bool Purchasable
        {
            // Every flag must be clear: for example, if the level is met and the price is
            // affordable but the item is sold out, the result is false.
            get { return !_levelLocked && !_boosterBitsLocked && !_soldOut; }
        }

        protected ButtonController(IEventBus eventBus, IAnalytics analytics, IColors colors, int price, int levelReq)
        {
            _eventBus = eventBus;
            _analytics = analytics;
            _colors = colors;
            _price = price;
            _levelReq = levelReq;

            // Subscribing here ties the controller to the bus until Dispose runs.
            _eventBus.OnStudentDataUpdate += StudentDataUpdate;
        }

        public virtual void Dispose()
        {
            _eventBus.OnStudentDataUpdate -= StudentDataUpdate;
        }

        protected virtual void StudentDataUpdate(object sender, StudentDataUpdateArgs e)
        {
            // The comparison is strict: with a price of 50, a balance of 49 locks the button and a
            // balance of exactly 50 unlocks it; the level check works the same way.
            _boosterBitsLocked = e.BoosterBits < _price;
            _levelLocked = e.Level < _levelReq;
            UpdateButton();
        }

        public virtual void OnClick()
        {
        }

        public void Update()
        {
        }

        public virtual void OnPress()
        {
        }

        public virtual void OnRelease()
        {
        }

        public void OnMouseDrag()
        {
        }

        public void OnTriggerEnter(Collider other)
        {
        }

        public void OnTriggerExit(Collider other)
        {
        }

        public void OnTriggerStay(Collider other)
        {
        }

        public void OnCollisionEnter(Collision collision)
        {
        }

        public void OnCollisionExit(Collision collision)
        {
        }

        public void OnCollisionStay(Collision collision)
        {
        }

        public void OnDrawGizmosSelected()
        {
        }

        /// <summary>
        /// Called after both lock flags have been refreshed, so overrides can read LevelLocked,
        /// BoosterBitsLocked and Purchasable.
        /// </summary>
        protected abstract void UpdateButton();
    }
}
