/*
 * Lets the mouse drag this object through the injected camera, but only after Enable(true). The
 * grab offset is taken on mouse down, so the object keeps its position relative to the pointer.
 */
using UnityEngine;
using Zenject;
using Imagine.Activities.MouseTutorial;


public class SimpleDrag : MonoBehaviour, IEnable {
    Vector3 _offset;
    bool _enabled = false;
    [Inject] Camera _camera;
    void OnMouseDown() {
        // The offset is recorded even while disabled, so enabling during a press still drags
        // without a jump.
        _offset = _camera.ScreenToWorldPoint(Input.mousePosition) - transform.position;
    }
    void OnMouseDrag() {
        if (!_enabled) return;
        //Only move while the pointer is within view
        if(Input.mousePosition.x>0 && Input.mousePosition.x < Screen.width)
        {
            if (Input.mousePosition.y>0 && Input.mousePosition.y < Screen.height)
            {
                transform.position = _camera.ScreenToWorldPoint(Input.mousePosition) - _offset;
            }
        }
        
    }

    public void Enable(bool enable) {
        _enabled = enable;
    }
}
