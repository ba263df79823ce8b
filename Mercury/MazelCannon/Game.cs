/*
 * Central state machine and physics for the cannon launch. Update dispatches on State from
 * LaunchAngle to LaunchPower, each fixed by a mouse release not over UI, and then to Launched.
 * There, speed, distance and height are integrated each frame with bounces until the ball rests,
 * and a high-score check then leads to celebration or the end. Other components subscribe to
 * OnLaunch, OnReset and OnLaunchEnded, and Reset refills balloons and returns to aiming.
 */
using System.Collections;
using System.Collections.Generic;
using QuaviTix.Extensions;
using Imagine.Mercury.Utility;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class Game : MonoBehaviour, IPauseable
    {
        [Inject]
        private IPauseableManager _pauseableManager;
        [Inject]
        private MazelCannonData _mazelCannonData;
        [Inject]
        private IRewardGameTimer _rewardGameTimer;
        [Inject]
        private Imagine.Activities.Activity _activity;

        #region Attributes

        private bool _outOfTime;
        private bool _forceLetsGo;

        public event System.Action OnLaunch;
        public event System.Action OnReset;
        public event System.Action OnLaunchEnded;

        public ClipUIManager BalloonClipManager;
        public BalloonCursor BalloonCursor;
        public HighScoreCelebration HighScoreCelebration;
        public Transform LaunchNode;

        // Launch Values
        public float BaseLaunchPower = 5f;
        public float LaunchAngle;
        public float MaxLaunchAngle = 80f;
        public float BaseLaunchAngleSpeed = 3f;
        public float BonusLaunchAngleSpeed = 1f;

        public float LaunchPower;
        public float BonusLaunchPower = 0f;
        public float LaunchPowerSpeed = 1f; // Change the power speed

        public GameState State;

        // Speed Values
        public float SpeedX;
        public float SpeedY;
        public float Distance;
        public float Height;
        public float BestDistance;

        // Balloon
        public int BaseBalloons = 1;
        public int BaseBalloonStrength = 5;
        private int _bonusBalloons = 0;
        public int BonusBalloonPower = 1;
        public int BalloonsRemaining = 0;

        public float CurrentMaxLaunchPower
        {
            get { return BaseLaunchPower + BonusLaunchPower; }
        }
        public float MaxLaunchPower { get; set; }
        public float LaunchAngleSpeed
        {
            // The bonus divides the sway speed: with the defaults it is 3 / 1 = 3, and a bonus of
            // 2 halves it to 1.5.
            get{return BaseLaunchAngleSpeed / BonusLaunchAngleSpeed;}
        }

        public int BonusBalloons
        {
            get{ return _bonusBalloons; }
            // Setting the bonus also pushes the new total to the clip display, which redraws its
            // slots.
            set{ _bonusBalloons = value; BalloonClipManager.ClipCapacity = BalloonCount; }
        }

        public int BalloonCount
        {
            get{ return BaseBalloons + BonusBalloons; }
        }

        public int BalloonStrength
        {
            get{ return BaseBalloonStrength + BonusBalloonPower; }
        }

        public float HeightDifferential { get; set; }
        public List<Upgrade> Upgrades;

        // Bounce mechanics
        public GameObject GroundHeightDefiner;
        private float _groundHeight;
        public float BaseBouncePenalty = .5f;
        public float BonusBouncePenalty = 0f;

        public float BouncePenalty
        {
            // Fraction of speed lost per bounce; the defaults give 0.5.
            get{ return BaseBouncePenalty - BonusBouncePenalty;}
        }
        public MazelBall Mazel;

        //Speed Mechanics
        protected float CapSpeedMult = 1.25f;
        protected float OverCapSpeedRed = .1f;

        public float MaxXSpeed
        {
            // With the default base power of 5 and no bonus, MaxXSpeed is 11.25 and CappedSpeed is
            // 11.25 × 1.25 = 14.0625.
            get { return CurrentMaxLaunchPower * 2.25f; }
        }

        public float CappedSpeed
        {
            get { return MaxXSpeed * CapSpeedMult; }
        }

        // Resistance Mechanic
        public float BaseAirResistance = 1f;

        public float AirResistance
        {
            get { return BaseAirResistance; }
        }

        private AudioSource _audio;
        private GameState _prePauseState;

        #endregion

        [PostInject]
        public void ManualInjection()
        {
            // Runs after injection, caching the AudioSource that PlaySFX uses.
            _audio = gameObject.GetComponent<AudioSource>();
        }

        public void Start()
        {
            _rewardGameTimer.OutOfTime += () => _outOfTime = true;
            _rewardGameTimer.ForceLetsGo += () => _forceLetsGo = true;

            OnReset += DoReset;
            HighScoreCelebration.FinishedCelebrating += FinishLaunch;
            _groundHeight = GroundHeightDefiner.transform.position.y;
            _pauseableManager.Register(this);
            // A download refreshes the stored best distance and restarts the round.
            _mazelCannonData.Downloaded += () => { BestDistance = _mazelCannonData.GetBestDistance(); Reset(); };
            Reset();
        }

        // Update is called once per frame
        public void Update()
        {
            // The forced exit waits until no launch or celebration is under way.
            if (_forceLetsGo && this.State != GameState.Launched && this.State != GameState.HighScoreCelebration)
            {
                _activity.LetsGo();
            }

            switch (State)
            {
                case GameState.LaunchAngle:
                    DoLaunchAngle();
                    break;

                case GameState.LaunchPower:
                    DoLaunchPower();
                    break;
                case GameState.Launched:
                    DoLaunched();
                    break;
                case GameState.HighScoreCelebration:
                    DoHighScoreCelebration();
                    break;
                case GameState.Unpause:
                    // The Unpause state lasts one Update, so a mouse release in that frame is not
                    // read as an aiming or launch input.
                    State = _prePauseState;
                    break;
            }
        }

        private void DoHighScoreCelebration()
        {
            if (!HighScoreCelebration.IsCelebrating)
            {
                HighScoreCelebration.DoCelebration();
            }
        }
        
        private void DoLaunchAngle()
        {
            // Sweeps between 0 and MaxLaunchAngle (0 to 80 by default) on a sine of game time.
            LaunchAngle = (MaxLaunchAngle / 2f) * Mathf.Sin( LaunchAngleSpeed * Time.time) + MaxLaunchAngle / 2f;

            if( Input.GetMouseButtonUp(0) && !Utilities.InputOverUI() )
            {
                State = GameState.LaunchPower;
            }
            
        }

        private void DoLaunchPower()
        {
            // Power sweeps the same way between 0 and CurrentMaxLaunchPower.
            LaunchPower = (CurrentMaxLaunchPower / 2f) * Mathf.Sin( LaunchPowerSpeed * Time.time ) + CurrentMaxLaunchPower / 2f;

            if( Input.GetMouseButtonUp(0) && !Utilities.InputOverUI() )
            {
                Launch();
            }
        }
            
        private void DoBalloon()
        {
            Vector3 mousePosition = Input.mousePosition;
            Vector3 mazelPosition = Camera.main.WorldToScreenPoint(Mazel.transform.position);
            // Points from the cursor toward the ball in screen space, so the push drives the ball
            // away from where the player clicked. A cursor straight below gives dir (0, 1) and,
            // with strength 5 + 1 = 6, adds 6 to SpeedY.
            Vector2 dir = (Vector2)(mazelPosition - mousePosition);
            dir.Normalize();

            SpeedY += BalloonStrength * dir.y;
            SpeedX += BalloonStrength * dir.x;

            this.BalloonCursor.Explode();
            BalloonClipManager.UsedOne();
            this.BalloonsRemaining--;
        }

        // Once Launched, increases height and distance every frame and reduces speed to 0.
        private void DoLaunched()
        {
            if (Input.GetMouseButtonUp(0) && !Utilities.InputOverUI() && BalloonsRemaining > 0)
            {
                DoBalloon();
            }
            // Speed above CappedSpeed is clipped outright. Between MaxXSpeed and the cap it bleeds
            // 10% of MaxXSpeed per second, and below MaxXSpeed only air resistance applies.
            if (SpeedX > CappedSpeed)
            {
                SpeedX = CappedSpeed;
            }

            if (SpeedX > MaxXSpeed)
            {
                SpeedX -= OverCapSpeedRed * MaxXSpeed * Time.deltaTime;
            }
            else
            {
                SpeedX -= Time.deltaTime * AirResistance;
            }
            Distance += SpeedX * Time.deltaTime;
            Height += SpeedY * Time.deltaTime;
            if (Height <= _groundHeight)
            {
                Height = _groundHeight;
                if(SpeedY < 0f)
                {
                    // Reflects the fall: a SpeedY of -10 with penalty 0.5 becomes +5.
                    SpeedY *= -1f * (1f - BouncePenalty);
                }
                // A rebound under 0.5 ends bouncing; the ball then rolls, losing 45% of SpeedX per
                // second.
                if(SpeedY < .5)
                {
                    SpeedY = 0f;
                    SpeedX -= SpeedX * 45f / 100f * Time.deltaTime;
                }
                else
                {
                    Mazel.PlayGroundHit();
                    SpeedX *= 1f - BouncePenalty;
                }
                // A resting ball, with slow vertical and horizontal speed, ends the launch.
                if (SpeedY <= .5f && SpeedX <= 1f)
                {
                    HighScoreCheck();
                }
            }
            else
            {
                // Gravity applies only while airborne, using Physics.gravity's y.
                SpeedY += Physics.gravity.y * Time.deltaTime;
            }
        }

        private void Launch()
        {
            Distance = 0f;
            Height = LaunchNode.position.y;
            SpeedY = 0f;
            // Degrees to radians (π / 180).
            float radLaunchAngle = 0.017453292f * LaunchAngle;

            // State changes before OnLaunch fires, so listeners already see Launched.
            State = GameState.Launched;

            this.SpeedX = LaunchPower * Mathf.Cos(radLaunchAngle); // Calculates Horizontal Speed
            this.SpeedY = LaunchPower * Mathf.Sin(radLaunchAngle); // Calculates Vertical Speed

            OnLaunch?.Invoke();
        }

        public void AddSpeed(float x, float y)
        {
            SpeedX += x;
            SpeedY += y;
        }

        public void AddBalloon()
        {
            // Refills one spent balloon, never beyond the clip capacity.
            if( this.BalloonsRemaining < BalloonClipManager.ClipCapacity )
            {
                this.BalloonsRemaining++;      
                BalloonClipManager.AddOne();
            }
        }
        public void IncrementBalloonCapacity()
        {
            BonusBalloons++;
            // A capacity gain also refills every balloon.
            BalloonsRemaining = BalloonCount;
            BalloonClipManager.ClipCapacity = BalloonsRemaining;
        }

        private void FinishLaunch()
        {
            // With time left the round ends normally; otherwise the activity moves on instead.
            if (!_outOfTime)
            {
                State = GameState.Ended;
                OnLaunchEnded.RaiseAction();
            }
            else
            {
                _activity.LetsGo();
            }
        }

        private void HighScoreCheck()
        {
            // Only a strictly greater distance counts; the celebration's FinishedCelebrating event
            // then calls FinishLaunch.
            if (this.Distance > this.BestDistance)
            {
                this.BestDistance = Distance;
                _mazelCannonData.SetBestDistance(this.BestDistance);
                State = GameState.HighScoreCelebration;
            }
            else
            {
                FinishLaunch();
            }
        }

        public void Reset()
        {   
            // OnReset includes DoReset, so the state is reset at once and again 0.1 s later by
            // ResetWait.
            OnReset?.Invoke();
            StartCoroutine(ResetWait());
        }

        public void StoreOpened()
        {
            // Store is not handled in Update's switch, so play halts until StoreClosed resets.
            State = GameState.Store;
        }

        public void StoreClosed()
        {
            Reset();
        }

        public IEnumerator ResetWait()
        {
            yield return new WaitForSeconds(.1f);
            DoReset();
        }

        private void DoReset()
        {
            State = GameState.LaunchAngle;
            BalloonsRemaining = BalloonCount;
            // Setting the capacity redraws every clip slot as active up to the balloon count.
            BalloonClipManager.ClipCapacity = BalloonCount;
        }

        public void PlaySFX(AudioClip sfx)
        {
            _audio.PlayOneShot(sfx);
        }

        public void Pause()
        {
            _prePauseState = State;
            State = GameState.Paused;
        }

        public void Unpause()
        {
            State = GameState.Unpause;
        }
    }
}
