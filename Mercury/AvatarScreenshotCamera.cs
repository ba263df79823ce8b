/*
 * Renders the attached camera once into a temporary render texture of the requested size and
 * copies the pixels into a new RGB24 texture, leaving the camera disabled between captures. Start
 * must run before Capture, since it fetches the camera.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
  [RequireComponent(typeof(Camera))]
  public class AvatarScreenshotCamera : MonoBehaviour, IScreenshotCamera
  {
    private Camera _camera;

    public void Start()
    {
      _camera = GetComponent<Camera>();
    }

    public Texture2D Capture(int width, int height)
    {
      RenderTexture rt = new RenderTexture(width, height, 16);
      _camera.enabled = true;
      _camera.targetTexture = rt;
      Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
      _camera.Render();
      RenderTexture.active = rt;
      screenShot.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
      screenShot.Apply();

      _camera.targetTexture = null;
      RenderTexture.active = null;
      Destroy(rt);

      _camera.enabled = false;

      return screenShot;
    }

    public Texture2D Capture(Vector2 dimensions)
    {
      // Fractional dimensions are truncated toward zero.
      return Capture((int)dimensions.x, (int)dimensions.y);
    }
  }
}
