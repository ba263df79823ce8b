/*
 * Hidden pickup that, once hit, records the easter egg in MazelCannonData, adds one balloon of
 * capacity and hides. When that data downloads with the egg already recorded, the bonus is applied
 * again without a hit.
 */
using Zenject;

public class BalloonCapacityPickup : Imagine.Mercury.MazelCannon.WorldObject
{
    [Inject]
    private Imagine.Mercury.MazelCannon.MazelCannonData _mazelCannonData;

    private UnityEngine.Vector3 _initialPosition;
    private bool _collected;

    public void Start()
    {
        Game.OnReset += Reset;
        _initialPosition = transform.position;
        _mazelCannonData.Downloaded += () => { if( _mazelCannonData.IsEasterEggBalloonCollected() ) { Collected(); } };
    }

    private void Reset()
    {
        transform.position = _initialPosition;
        // A collected pickup stays hidden across resets.
        if( !_collected )
        {
            gameObject.SetActive(true);
        }
    }

    public override void Hit()
    {
        _mazelCannonData.SetEasterEggAsCollected();
        Collected();
    }

    private void Collected()
    {
        Game.IncrementBalloonCapacity();
        _collected = true;
        gameObject.SetActive(false);
    }
}
