using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// Minimal widget contract with its GameObject, an enabled flag and MarkAsChanged.
    /// </summary>
    public interface IUIWidget
    {
        GameObject gameObject { get; }

        bool enabled { get; set; }

        void MarkAsChanged();
    }
}
