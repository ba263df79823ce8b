/*
 * Converts key codes between QuaviTix and Unity by member name, not by numeric value. If the name
 * is missing from the target enum, Enum.Parse throws ArgumentException.
 */
using System;
using UnityEngine;

namespace Uniject.Impl
{
    public static class KeyCodeExtensions
    {
        public static KeyCode ToUnityKeyCode(this QuaviTix.KeyCode imagineKeyCode)
        {
            return (KeyCode)Enum.Parse(typeof(KeyCode), imagineKeyCode.ToString());
        }

        public static QuaviTix.KeyCode ToImagineKeyCode(this KeyCode unityKeyCode)
        {
            return (QuaviTix.KeyCode)Enum.Parse(typeof(QuaviTix.KeyCode), unityKeyCode.ToString());
        }
    }
}
