/*
 * A popup with a message and one or two buttons that slides in and out through its
 * TweenableRectTransformPosition, which RequireComponent keeps present. Start caches the Message,
 * Button1 and Button2 children and their Text labels, and hooks both buttons' clicks. ShowMessage
 * fills these in, stores the callbacks and tweens the popup in. A click tweens it out before
 * running the matching callback.
 */
using System;
using Uniject.Impl;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(TweenableRectTransformPosition))]
    public class PopupMenu : MonoBehaviour, IPopupMenu
    {
        [Inject]
        private IColors _colors;

        private Text _messageText;
        private Button _button1;
        private Button _button2;
        private Text _button1Text;
        private Text _button2Text;
        private Action _callback1;
        private Action _callback2;

        private TweenableRectTransformPosition _tween;
        private bool _isOpen;

        public void Start()
        {
            _messageText = transform.Find("Message").GetComponent<Text>();
            GameObject Button1 = transform.Find("Button1").gameObject;
            GameObject Button2 = transform.Find("Button2").gameObject;

            _button1 = Button1.GetComponent<Button>();
            _button2 = Button2.GetComponent<Button>();

            _button1.onClick.AddListener(Callback1);
            _button2.onClick.AddListener(Callback2);

            _button1Text = Button1.transform.Find("Text").GetComponent<Text>();
            _button2Text = Button2.transform.Find("Text").GetComponent<Text>();

            _tween = GetComponent<TweenableRectTransformPosition>();
        }

        /// <summary>
        /// Needs Start to have run first, since it uses the cached Text and Button fields.
        /// </summary>
        public void ShowMessage(string message, string button1, Action callback1, string button2 = null, Action callback2 = null)
        {
            _messageText.text = message;
            _button1Text.text = button1;
            _callback1 = callback1;

            // With two buttons the first label takes the No color; alone it takes the Yes color.
            // On the one-button path _callback2 keeps its old value, but Button2 is inactive and
            // cannot be clicked.
            if (button2 != null)
            {
                _button2Text.text = button2;
                _button1Text.color = _colors.PopupMenuNoColor.ToUnityColor();
                _callback2 = callback2;
                _button2.gameObject.SetActive(true);
            }
            else
            {
                _button1Text.color = _colors.PopupMenuYesColor.ToUnityColor();
                _button2.gameObject.SetActive(false);
            }

            _tween.TweenIn();
        }

        private void Callback1()
        {
            _tween.TweenOut();
            if (_callback1 != null)
            {
                _callback1();
            }
        }

        private void Callback2()
        {
            _tween.TweenOut();
            if (_callback2 != null)
            {
                _callback2();
            }
        }
    }
}
