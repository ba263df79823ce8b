/*
 * Builds the sell-back confirmation UI under a given UI root and panel GameObject.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public interface ISellBackConfirmFactory
    {
        void Create(GameObject uiRoot, GameObject panel);
    }
}
