/*
 * Shows as many gems as the game's gem total allows and hands a copy of a gem to each caller that
 * steals one. Gems are hidden from the end of the array, and the game is told once none remain.
 */
using UnityEngine;
using Zenject;

public class GemManager : MonoBehaviour
{
    [Inject]
    private MonkeyRushGame _game;

    public GameObject[] Gems;

    public int _gemCount;

    public void Start()
    {
        Reset();
        _game.Reset += Reset;
    }

    private void Reset()
	{
		foreach (var jewel in Gems)
			jewel.SetActive(true);

		_gemCount = Gems.Length;

		while (_gemCount > _game.GemCount)
			DisbaleGem ();
	}

    public GameObject StealGem()
    {
        if (_gemCount <= 0) return null;

        var output = Instantiate(Gems[0]);

        DisbaleGem();

        if (_gemCount <= 0)
            _game.GemsDepleted();

        return output;
    }

	private void DisbaleGem()
	{
		Gems[_gemCount - 1].SetActive(false);
		_gemCount--;
	}
}
