/*
 * Shows progress toward the win as a fill amount and a marker moving between two anchor
 * transforms. Each frame the displayed fraction eases toward collected over required fruit,
 * closing 4% of the remaining gap. The marker's x is interpolated between the anchor positions
 * captured in Start.
 */
using Imagine.Activities.MouseTutorial;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ProgressBarUI : MonoBehaviour
{

    public Transform CurrentLevelIndicator;
    public Transform MinPosition;
    public Transform MaxPosition;

    public Image Fill;

    private float _minPosX;
    private float _maxPosX;

    private float _currentPercentage;

    private float _maxPercentageAcheived;

    [Inject]
    private MouseTutorialGame _game;

    private float _frownSwapPercentage = 0.2f;
    private float _maxFrown = 100;
    private float _maxSmile = 100;

    void Start()
    {
        _minPosX = MinPosition.position.x;
        _maxPosX = MaxPosition.position.x;
    }

    void Update()
    {
        // With 3 of 6 fruit the target is 0.5. Starting from 0, the frames show 0.02, then 0.0392,
        // and so on until within 0.0001.
        float percentage = ((float)_game.TotalFruitCollected / (float)_game.FruitsRequiredToWin);
        if (Mathf.Abs(_currentPercentage - percentage) > 0.0001f)
        {
            _currentPercentage = Mathf.Lerp(_currentPercentage, percentage, 0.04f);
        }
        
        if (_currentPercentage > _maxPercentageAcheived)
        {
            _maxPercentageAcheived = _currentPercentage;
        }

        MoveToPosition(_currentPercentage, CurrentLevelIndicator);

        Fill.fillAmount = _currentPercentage;
    }

    private void MoveToPosition(float percentage, Transform trans)
    {
        // For example, a percentage of 0.5 with anchors at x -3 and 5 puts the marker at 8 × 0.5 -
        // 3 = 1.
        float x = ((_maxPosX - _minPosX) * percentage) + _minPosX;

        trans.position = new Vector3(x, trans.position.y, trans.position.z);
    }
}
