/*
 * Drives one pooled monkey that walks on a nav mesh agent toward the base, takes a gem or a thrown
 * banana, then walks back to its spawn point. State goes from Hunting to HasGem when its trigger
 * touches the gem pile, or to Fed when a projectile calls Feed. Update hands a carrying monkey
 * back to the generator's pool once it is more than 11.3 units from the base. Initialize runs from
 * Start or Spawn, whichever comes first, so the agent and event hooks exist before the first
 * spawn.
 */
using Zenject;
using UnityEngine;

public class HungryMonkey : MonoBehaviour
{
	[Inject("BasePosition")]
	public Transform _base;

    [Inject]
    private MonkeyGenerator _generator;

    [Inject]
    private MonkeyRushGame _game;

    private NavMeshAgent _agent;
    private Animator _animator;

    public HungryMonkeyState State;

	public Transform ItemPosition;
	public Transform BananaTemplate;
	private GameObject _heldItem;

    private Vector3 _spawnPosition;

    private bool _initialized;

    public void Start()
    {
        if (!_initialized)
            Initialize();
    }

    private void Initialize()
    {
        _agent = GetComponent<NavMeshAgent>();
        _animator = GetComponent<Animator>();

		State = HungryMonkeyState.Hunting;

        _game.ModeChange += ModeChange;

        _game.Reset += Reset;

        _initialized = true;
    }

    private void ModeChange()
    {
        if (_game.Mode != GameMode.Playing)
            Wait();
    }

    private void Wait()
    {
        // Pausing touches the agent and animator, so inactive pooled monkeys and monkeys never
        // initialized are skipped.
        if (!_initialized || !gameObject.activeInHierarchy)
            return;
        _agent.Stop();
        _animator.speed = 0;
    }

	public void Update()
	{
        if (State == HungryMonkeyState.Fed || State == HungryMonkeyState.HasGem)
		{
			if ( (transform.position - _base.position).magnitude > 11.3f)
				Reset ();
		}
	}

	private void Reset()
	{
        // Wait sets the animator speed to zero on a mode change, so it is restored here before the
        // monkey returns to the pool.
        _animator.speed = 1;

		if (_heldItem != null)
			Destroy (_heldItem);

        _generator.Reclaim(this);
    }

    public void Spawn(Vector3 spawnPos, float speed)
    {

        if (!_initialized)
            Initialize();

        

        _spawnPosition = spawnPos;

        transform.position = spawnPos;

        gameObject.SetActive(true);

        State = HungryMonkeyState.Hunting;

        _agent.SetDestination(_base.position);

		_agent.speed = speed;
    }

    public void OnTriggerEnter(Collider other)
    {
        var x = other.GetComponent<GemManager>();
        // Only a hunting monkey can take a gem, so a fed or carrying monkey passes through the
        // pile.
        if (State == HungryMonkeyState.Hunting && x != null)
        {
            State = HungryMonkeyState.HasGem;
			_heldItem = x.StealGem();

			if (_heldItem == null)
				return;

			_heldItem.transform.position = ItemPosition.position;
			_heldItem.transform.rotation = ItemPosition.rotation;
			_heldItem.transform.SetParent (ItemPosition);

            Retreat();
        }
    }

	public bool IsFeedable()
	{
		return State == HungryMonkeyState.Hunting;
	}

	public void Feed()
	{
        if (State == HungryMonkeyState.Fed || State == HungryMonkeyState.HasGem) return;

        State = HungryMonkeyState.Fed;

		var item = Instantiate(BananaTemplate, ItemPosition.position, ItemPosition.rotation) as Transform;
		item.SetParent (ItemPosition);
		_heldItem = item.gameObject;

		Retreat ();
	}

    public void Retreat()
    {
		_agent.SetDestination(_spawnPosition);
    }
}
