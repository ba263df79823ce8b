// Stand-in for the game engine's mouse messages to colliders (OnMouseDown, OnMouseDrag, OnMouseUp,
// OnMouseUpAsButton): headless, written from the callers. Each frame, after input is read, the mouse is
// ray cast from the enabled cameras (highest depth first, each with its culling mask); the first camera
// with a hit gives the object under the mouse, and the messages go to that object as the engine sends them.
using System.Linq;

namespace UnityEngine
{
    internal static class MouseMessages
    {
        private static bool s_hooked;
        private static GameObject s_pressed;

        /// <summary>Starts sending the messages (once a camera exists there is something to cast from).</summary>
        internal static void Hook()
        {
            if (!s_hooked)
            {
                s_hooked = true;
                Player.InputProcessed += SendMessages;
            }
        }

        private static GameObject ObjectUnderMouse()
        {
            Vector3 mouse = Input.mousePosition;
            foreach (Camera cam in Camera.allCameras.OrderByDescending(c => c.depth))
            {
                if (!cam.pixelRect.Contains(new Vector2(mouse.x, mouse.y)))
                {
                    continue;
                }
                RaycastHit hit;
                if (Physics.Raycast(cam.ScreenPointToRay(mouse), out hit, float.PositiveInfinity, cam.cullingMask & Physics.DefaultRaycastLayers))
                {
                    return hit.collider.gameObject;
                }
            }
            return null;
        }

        private static void SendMessages()
        {
            bool down = Input.GetMouseButtonDown(0);
            bool held = Input.GetMouseButton(0);
            bool up = Input.GetMouseButtonUp(0);
            if (!down && !held && !up)
            {
                return;
            }
            GameObject under = ObjectUnderMouse();
            if (down && under != null)
            {
                s_pressed = under;
                under.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
            }
            if (held && !down && s_pressed != null)
            {
                s_pressed.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
            }
            if (up && s_pressed != null)
            {
                GameObject pressed = s_pressed;
                s_pressed = null;
                pressed.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
                if (pressed == under && pressed != null)
                {
                    pressed.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
