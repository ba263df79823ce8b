/*
 * A star that spins up in place, launches upward and explodes. Spin grows by SpinAccel each
 * second. After SpinUpTime seconds the trail starts and the star climbs under AccelerationRate.
 * After FlightTime more seconds it spawns an explosion, destroyed after one second, and destroys
 * itself. SpinUpTime and FlightTime count down in place.
 */
using UnityEngine;

public class ShootingStar : MonoBehaviour
{
    public ParticleSystem Trail;

    public Transform Explosion;

    public float MaxSpinSpeed = 720f;

    public float SpinAccel = 45f;

    public float FlightTime = 2f;

    public float AccelerationRate = 9.8f;

    public float SpinUpTime = 1.5f;

    private float _launchSpeed = 0f;

    private bool _launched = false;

    private float _spinSpeed = 0f;

    public void Start()
    {
        Trail.Stop();
    }

    public void Update()
    {
        // The spin speed is applied as degrees per frame, not per second.
        transform.Rotate(new Vector3(0, _spinSpeed, 0));

        if (_spinSpeed <= MaxSpinSpeed)
        {
            _spinSpeed += Time.deltaTime * SpinAccel;
        }

        SpinUpTime -= Time.deltaTime;

        if (SpinUpTime <= 0 && !_launched)
        {
            Launch();
        }

        if (!_launched)
        {
            return;
        }

        _launchSpeed += Time.deltaTime * AccelerationRate;
        transform.position += Vector3.up * _launchSpeed * Time.deltaTime;

        FlightTime -= Time.deltaTime;

        if (FlightTime <= 0)
        {
            Explode();
        }
    }

    private void Launch()
    {
        _launched = true;
        // With the default rate of 9.8 the star starts at about -3.27 and moves down for a third
        // of a second before it climbs.
        _launchSpeed = -AccelerationRate / 3;
        Trail.Play();
    }

    private void Explode()
    {
        Transform explodeInstance = (Transform) Instantiate(Explosion, transform.position, transform.rotation);

        Destroy(explodeInstance.gameObject, 1);
        Destroy(gameObject);
    }
}
