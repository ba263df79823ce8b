using Imagine.Interface.Primitives;
using System;
using UnityEngine;

namespace Assets.Source
{
    /// <summary>
    /// RequireComponent asks for any Collider, and Start takes whichever Collider is attached.
    /// </summary>
    [RequireComponent(typeof(Collider))]
    public class ClickableItem : MonoBehaviour
    {
        private Collider _collider;

        public event Action OnClick;

        public void Start()
        {
            _collider = GetComponent<Collider>();
        }

        /// <summary>
        /// Every camera casts a ray on a left click; the event fires once if any ray's nearest hit
        /// is this collider.
        /// </summary>
        public void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Determine if a vector was clicked if any of the cameras was a hit
                var itemWasHit = false;

                foreach (var camera in Camera.allCameras)
                {
                    // Convert the clicks to world points
                    var ray = camera.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hitInfo;

                    if (Physics.Raycast(ray, out hitInfo))
                    {
                        // Only the nearest hit counts, so an item behind another collider is not
                        // clicked.
                        if (hitInfo.collider != _collider)
                            continue;

                        itemWasHit = true;

                    }
                }
                if (itemWasHit)
                {
                    if (OnClick != null)
                    {
                        OnClick();
                    }
                }
            }
        }
    }
}
