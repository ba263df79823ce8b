/*
 * Spawns hungry monkeys from a pool built in Start, placing each on a circle of radius SpawnRange
 * around the generator and giving it a random speed. During play, Update counts down a random
 * wait, then activates the first inactive pooled monkey if fewer than the wave's maximum are
 * active. Monkeys come back through Reclaim, which a game reset also runs for every pooled monkey.
 * Wave settings are recomputed from the game's wave number at start and on each reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using IInstantiator = Imagine.Interface.IInstantiator;

public class MonkeyGenerator : MonoBehaviour
{
    [Inject]
    private MonkeyRushGame _game;

    [Inject]
    private IInstantiator _instantiator;

    public GameObject MonkeyTemplate;
    protected List<HungryMonkey> Monkeys = new List<HungryMonkey>();

	public Int32 MonkeyPoolSize = 10;
	public Int32 MaxSpawnedMonkeyCount = 3;
    public Single MinSpawnWaitTime = 1.5f;
    public Single MaxSpawnWaitTime = 3f;
	public Single MinMonkeySpeed = 2f;
	public Single MaxMonkeySpeed = 5f;

	protected Int32 ActiveMonkeys = 0;
	protected Single SpawnTimer = 0f;

	public Single SpawnRange = 5;

	public Single NextMonkeySpeed
	{
		get { return UnityEngine.Random.Range (MinMonkeySpeed, MaxMonkeySpeed); }
	}
	public Single NextSpawnTime
	{
		get { return UnityEngine.Random.Range (MinSpawnWaitTime, MaxSpawnWaitTime); }
	}

	public void Start()
    {
		SpawnTimer = NextSpawnTime;

		for (Int32 i = 0; i < MonkeyPoolSize; i++)
        {
            var monkey = _instantiator.Instantiate(MonkeyTemplate).GetComponent<HungryMonkey>();

            Monkeys.Add(monkey);

            monkey.gameObject.SetActive(false);
        }

		_game.Reset += Reset;
		SetWaveVariables ();
    }

	private void Reset()
	{
		foreach (var monkey in Monkeys)
			Reclaim (monkey);

		SpawnTimer = NextSpawnTime;
		SetWaveVariables ();
	}

	private void SetWaveVariables()
	{
		// Wave 1 gives 3 monkeys at once, waits of 1.5 to 3.0 s and speeds of 1.3 to 3.3. Each
		// later wave adds one monkey, takes 0.1 s off both waits and adds 0.3 to both speeds.
		MaxSpawnedMonkeyCount = 2 + (_game.Wave);
		MinSpawnWaitTime = 1.6f - (_game.Wave * .1f);
		MaxSpawnWaitTime = 3.1f - (_game.Wave * .1f);
		MinMonkeySpeed = 1 + (_game.Wave * .3f);
		MaxMonkeySpeed = 3 + (_game.Wave * .3f);
	}

    public void Update()
    {
		if (_game.Mode != GameMode.Playing)
			return;

        SpawnTimer -= Time.deltaTime;
        if ( SpawnTimer > 0f)
            return;

        if (ActiveMonkeys >= MaxSpawnedMonkeyCount)
            return;

        var index = Monkeys.FindIndex(x => !x.gameObject.activeSelf);
        if (index < 0)
            return;

        var angleInDegrees = UnityEngine.Random.Range(0, 360);
		var spawnLocation = transform.position;
		spawnLocation.x += SpawnRange * Mathf.Cos(angleInDegrees * Mathf.Deg2Rad);
		spawnLocation.z += SpawnRange * Mathf.Sin(angleInDegrees * Mathf.Deg2Rad);

		Monkeys[index].Spawn(spawnLocation, NextMonkeySpeed);
        ActiveMonkeys++;

        SpawnTimer = NextSpawnTime;
    }

    public void Reclaim(HungryMonkey monkey)
    {
        // The count drops only for active monkeys, so a reset that reclaims the whole pool lowers
        // it once per monkey actually out.
        if (monkey.gameObject.activeInHierarchy)
            ActiveMonkeys--;

        var index = Monkeys.FindIndex(x => x == monkey);
        Monkeys[index].gameObject.SetActive(false);
    }

	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawSphere ( transform.position, SpawnRange );
	}
}
