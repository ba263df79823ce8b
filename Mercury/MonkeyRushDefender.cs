/*
 * Throws bananas during play. On a left mouse release with bananas left, it casts a ray from the
 * main camera through the cursor against the terrain layer, up to 100 units. The hit point,
 * flattened to the defender's height, becomes the aim. Fire spends a banana, then creates a
 * projectile at the launch point facing that point level with the launch height.
 */
using Zenject;
using UnityEngine;

namespace Imagine.Mercury
{
    public class MonkeyRushDefender : MonoBehaviour
    {
        [Inject]
        private BananaManager _bananaManager;

        [Inject]
        private MonkeyRushGame _game;

        [Inject]
        private Imagine.Interface.IInstantiator _instantiator;

        public GameObject ProjectileTemplate;
        public Transform ProjectileLaunchLocation;

        public LayerMask TerrainLayer;

        public void Update()
        {
            if (_game.Mode != GameMode.Playing)
                return;

            // Nothing is thrown while BananaCount is zero, so BananaFired always has an image left
            // to grey.
            if (Input.GetMouseButtonUp(0) && _bananaManager.BananaCount > 0)
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, 100f, TerrainLayer.value))
                {
                    var point = hit.point;
                    point.y = transform.position.y;
                    Fire(point);
                }
            }
        }

        private void Fire(Vector3 firePoint)
        {
            _bananaManager.BananaFired();

            var projectile = _instantiator.Instantiate(ProjectileTemplate).transform;

            projectile.position = ProjectileLaunchLocation.position;

            projectile.LookAt(new Vector3(firePoint.x, ProjectileLaunchLocation.position.y, firePoint.z));
        }
    }
}
