/*
 * Owns the ordered list of track pieces, plays them one after another as a ride, and handles
 * choosing, buying, selling and swapping pieces, saving the layout to student data. A ride chains
 * coroutines: each piece plays its animations, and a wait of its primary length divided by
 * AnimationSpeed then advances _iterator to the next piece, raising NewPiecePlaying, until the
 * list ends and CompletedRiding fires. Only the five list slots named in _replaceableMap can be
 * swapped; their current names sit in a five-entry array in map order, which is what gets saved
 * and later read back. Placement takes two steps: TrackPiecePurchased turns on placing mode, and
 * the next SelectTrackPiece call swaps the bought piece into the clicked slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using QuaviTix.Extensions;
using Imagine.Activities.Extensions;
using Imagine.Mercury.Extensions;
using Zenject;

namespace Imagine.Mercury
{
    public class MazelCoasterTrackManager : MonoBehaviour, ITrackManager
    {
        [Inject]
        public Interface.Framework.ILogger Logger { get; set; }

        [Inject]
        public IInstantiator Instantiator { get; set; }

        [Inject]
        public IPlayTrigger PlayTrigger { get; set; }

        [Inject]
        public ICoroutine Coroutine { get; set; }

        [Inject]
        public Interface.Framework.IStudentDataProvider StudentDataProvider { get; set; }

        [Inject]
        public IClickThroughDetector ClickThroughDetector { get; set; }

        [Inject]
        public IConfirmMenu SellbackConfirmationMenu { get; set; }

        public ITrackPiece CurrentTrackPiece { get; private set; }

        public float AnimationSpeed { get; private set; }
        /// <summary>
        /// Copied into AnimationSpeed by ManualInjection; it divides each segment's wait, so 2.0
        /// halves the time spent on every piece.
        /// </summary>
        public float AnimationSpeedInjection = 2.0f;

        [SerializeField]
        public List<MazelCoasterTrackPiece> TrackPiecesInjection = new List<MazelCoasterTrackPiece>();
        public List<ITrackPiece> TrackPieces = new List<ITrackPiece>();

        public event Action StartedRiding; 
        public event Action StoppedRiding;
        public event Action CompletedRiding;

        public event Action PlacingTrackPiece;
        public event Action FinishedPlacingTrackPiece;
        public event Action NewPiecePlaying;

        public event EventHandler TrackPieceSelected;

        /// <summary>
        /// Prefabs available when loading and selling; lookups compare GameObject names exactly
        /// against saved names and the default piece name.
        /// </summary>
        public List<GameObject> TrackPiecePrefabs = new List<GameObject>();
        public GameObject TrackSpawnLocator;

        private ITrackPiece _trackPieceBeingPlaced;
        private GameObject _defaultTrackPiece;
        private int _iterator;
        /// <summary>
        /// Entry k is the TrackPieces index of swappable slot k, e.g. slot 2 is list index 4; a
        /// piece at any index not listed here can't be replaced.
        /// </summary>
        private readonly int[] _replaceableMap = new int[5] { 1, 2, 4, 5, 7 };
        /// <summary>
        /// Names of the pieces now in the five swappable slots, indexed like _replaceableMap; a
        /// slot never replaced keeps a null entry, and the array is saved as is.
        /// </summary>
        private readonly string[] _trackPiecesSerializable = new string[5];
        /// <summary>
        /// Pulser of the last selected or purchased piece; PlaceNewTrackPiece stops it when a swap
        /// completes.
        /// </summary>
        private IMaterialPulser _pulser;
        /// <summary>
        /// Collider of the piece being placed, kept off until PlaceNewTrackPiece turns it back on.
        /// </summary>
        private Collider _collider;
        private bool _placingTrackPiece;
        public bool IsPlaying { get { return _isPlaying; } }
        private bool _isPlaying;
        /// <summary>
        /// The pending segment wait; StopRollerCoaster stops it so the chain ends.
        /// </summary>
        private IEnumerator _trackCoroutine;
        private ITrackPiece _selectedTrackPiece;
        public int Iterator { get { return _iterator; } }

        #region Startup and Initialization

        [PostInject]
        public void ManualInjection()
        {
            for (var i = 0; i < TrackPiecesInjection.Count; i++)
            {
                TrackPieces.Add(TrackPiecesInjection[i]);
            }

            for (var i = 0; i < TrackPiecePrefabs.Count; i++)
            {
                // Only checks that each prefab carries an ITrackPiece and logs those that don't;
                // the component is not kept.
                var trackPieceComponent = Instantiator.GetComponent<ITrackPiece>(TrackPiecePrefabs[i]);
                if (trackPieceComponent == null) Logger.Error("No ITrackPiece implementation found on " + TrackPiecePrefabs[i].name + "!");
            }

            AnimationSpeed = AnimationSpeedInjection;
            // Needs at least one serialized piece; with an empty list this index throws.
            CurrentTrackPiece = TrackPieces[0];
            // This piece fills a slot whenever its piece is sold.
            _defaultTrackPiece = TrackPiecePrefabs.Find(x => x.name == "TrackSegment_00_Vanilla");
            if (_defaultTrackPiece == null) Logger.Error("Default track piece not found in TrackPiecePrefabs list!");
        }

        public void Start()
        {
            // PLAYING DETECTION
            PlayTrigger.PlayButtonPressed += StartRollerCoaster;
            PlayTrigger.StopButtonPressed += StopRollerCoaster;

            // DATABASE SAVE/DOWNLOAD
            StudentDataProvider.OnSetValueCompleted += StudentTrackDataSaved;
            // The downloaded layout is applied by StudentTrackDataDownloaded, which rebuilds the
            // swappable slots.
            StudentDataProvider.OnGetValueCompleted += StudentTrackDataDownloaded;
            StudentDataProvider.GetValueAsync(Interface.Enum.StudentDataKey.Mercury_MazelCoaster_TrackPieces.ToString());

            // MENU SELECTION DEHIGHLIGHTING
            ClickThroughDetector.ClickCaught += ClickThroughDetected;
            SellbackConfirmationMenu.NoPressed += SellbackConfirmMenuNoPressed;
            SellbackConfirmationMenu.YesPressed += SellbackConfirmMenuYesPressed;

            // LOAD DATA
            StudentDataProvider.GetValueAsync(Interface.Enum.StudentDataKey.Mercury_MazelCoaster_TrackPieces.ToString());
        }

        #endregion

        #region Logic

        public void StartRollerCoaster()
        {
            _isPlaying = true;
            // Pieces turn their colliders off on StartedRiding, so nothing can be clicked while
            // the ride runs.
            StartedRiding.RaiseAction();
            // Every ride starts from the first piece.
            _iterator = 0;
            CurrentTrackPiece = TrackPieces[_iterator];
            NewPiecePlaying.RaiseAction();
            PlaySegmentAnim(CurrentTrackPiece);
        }

        public void StopRollerCoaster()
        {
            for (var i = 0; i < TrackPieces.Count; i++)
            {
                var trackPiece = TrackPieces[i];
                trackPiece.StopAnimations();
            }

            _iterator = 0;
            CurrentTrackPiece = TrackPieces[_iterator];
            NewPiecePlaying.RaiseAction();
            CurrentTrackPiece.StopAnimations();
            // Stopping the pending wait ends the chain, so no later segment starts after a stop.
            Coroutine.StopCoroutine(_trackCoroutine);
            _isPlaying = false;
            StoppedRiding.RaiseAction();
        }

        private void PlaySegmentAnim(ITrackPiece trackPiece)
        {
            trackPiece.PlayAnimations(AnimationSpeed);
            // Seconds to wait before the next piece, e.g. a 4-second clip at speed 2 waits 2
            // seconds.
            _trackCoroutine = WaitForNextSegment(trackPiece.PrimaryAnimationLength / AnimationSpeed);
            Coroutine.StartCoroutine(_trackCoroutine);
        }

        private IEnumerator WaitForNextSegment(float time)
        {
            yield return new WaitForSeconds(time);

            _iterator++;
            if (_iterator < TrackPieces.Count)
            {
                CurrentTrackPiece = TrackPieces[_iterator];
                NewPiecePlaying.RaiseAction();
                PlaySegmentAnim(CurrentTrackPiece);
            }
            else if (_iterator == TrackPieces.Count)
            {
                _isPlaying = false;
                CompletedRiding.RaiseAction();
            }
        }

        #endregion

        #region Track Piece Selection and Replacement

        public void SelectTrackPiece(ITrackPiece trackPiece)
        {
            // While a bought piece waits, a click picks the slot to replace instead of selecting,
            // and selection state is left alone.
            if (_placingTrackPiece)
            {
                PlaceNewTrackPiece(trackPiece, _trackPieceBeingPlaced);
                return;
            }

            // A second click on the selected piece clears the selection.
            if (_selectedTrackPiece == trackPiece)
            {
                // BEING TOLD TO DEHIGHLIGHT WHAT'S ALREADY HIGHLIGHTED
                AllTrackPiecesPlaced();
                return;
            }

            // Raising with the piece as sender lets each piece pulse only if it matches and lets
            // the sellback manager record the item.
            _selectedTrackPiece = trackPiece;
            TrackPieceSelected.RaiseEvent(trackPiece);
            _pulser = Instantiator.GetComponent<IMaterialPulser>(trackPiece.RootTransform.gameObject);
        }

        public void TrackPiecePurchased(ITrackPiece trackPiece)
        {
            // Buying again before placing destroys the earlier unplaced piece, so only one waits
            // at a time.
            if (_trackPieceBeingPlaced != null) _trackPieceBeingPlaced.Destroy();

            _trackPieceBeingPlaced = trackPiece;
            // Poses the new piece at its first frame before it is shown at the spawn point.
            _trackPieceBeingPlaced.ResetAnimations();

            // MAKE PLACEMENT TRACK PIECE PULSE
            _pulser = Instantiator.GetComponent<IMaterialPulser>(_trackPieceBeingPlaced.RootTransform.gameObject);
            if (_pulser != null)
            {
                _pulser.SetOutlineColor(Color.blue);
                _pulser.SetOutlineSize(0.003f);
                _pulser.Play();
            }
            else Logger.Error("No MaterialPulser found on " + trackPiece.Name);

            // TRIGGERS SHOULD BE TEMPORARILY DISABLED FOR PLACEMENT
            _collider = _trackPieceBeingPlaced.RootTransform.GetComponent<Collider>();
            // Turned back on by PlaceNewTrackPiece once the piece is swapped in.
            if (_collider != null) _collider.enabled = false;

            _trackPieceBeingPlaced.Position = TrackSpawnLocator.transform.position;
            _trackPieceBeingPlaced.Rotation = TrackSpawnLocator.transform.rotation;
            // Enters placing mode, which shows the placement indicator through PlacingTrackPiece.
            TrackPieceBeingPlaced();
        }

        public void TrackPieceSold(ITrackPiece trackPiece)
        {
            // PLACE DEFAULT TRACK PIECE IN ITS PLACE
            var trackPieceObject = Instantiator.Instantiate(_defaultTrackPiece);
            var trackPieceComponent = Instantiator.GetComponent<ITrackPiece>(trackPieceObject);

            PlaceNewTrackPiece(trackPiece, trackPieceComponent);
        }

        private void TrackPieceBeingPlaced()
        {
            PlacingTrackPiece.RaiseAction();
            _placingTrackPiece = true;
        }

        private void PlaceNewTrackPiece(ITrackPiece oldPiece, ITrackPiece newPiece, bool initializing = false)
        {
            // Both lookups must succeed: the old piece must be in TrackPieces and sit at a mapped
            // index, e.g. a piece at index 3 fails the map check and is logged and left in place.
            var replaceIndex = TrackPieces.IndexOf(oldPiece);
            var replaceableIndex = _replaceableMap.IndexOf(x => x == replaceIndex);
            if (replaceIndex == -1 || replaceableIndex == -1)
            {
                Logger.Error("Unable to replace " + oldPiece.Name + " with " + newPiece.Name + "!");
                return;
            }

            // TRANSFORM NEW TRACK SEGMENT
            newPiece.Position = oldPiece.Position;
            newPiece.Rotation = oldPiece.Rotation;
            if (oldPiece.RootTransform.parent != null)
            {
                newPiece.RootTransform.parent = oldPiece.RootTransform.parent;
            }
            // DESTROY OLD TRACK SEGMENT
            oldPiece.Destroy();
            // STOP TRACK SEGMENT PULSING
            if (_pulser != null) _pulser.Stop();
            // REENABLE COLLIDERS SINCE THEY WERE DISABLED FOR PLACEMENT
            if (_collider != null) _collider.enabled = true;

            // INSERT NEW TRACK SEGMENT IN THE OLD ONE'S PLACE
            TrackPieces[replaceIndex] = newPiece;
            // SAVE PIECES IN ARRAY FOR DATABASE
            _trackPiecesSerializable[replaceableIndex] = newPiece.Name;
            // Loading passes initializing as true, which skips the selection reset and the save
            // each loaded piece would otherwise trigger.
            if (!initializing)
            {
                AllTrackPiecesPlaced();
                StudentDataProvider.SetValueAsync(Interface.Enum.StudentDataKey.Mercury_MazelCoaster_TrackPieces.ToString(), _trackPiecesSerializable);
            }
            _trackPieceBeingPlaced = null;
        }

        /// <summary>
        /// Clears the selection and placing mode; FinishedPlacingTrackPiece makes pieces stop
        /// pulsing and hides the placement indicator.
        /// </summary>
        public void AllTrackPiecesPlaced()
        {
            _selectedTrackPiece = null;
            FinishedPlacingTrackPiece.RaiseAction();
            _placingTrackPiece = false;
        }

        private void ClickThroughDetected()
        {
            // A click that reaches the scene deselects only when no placement is pending and no
            // ride is running.
            if (!_placingTrackPiece && !_isPlaying)
            {
                // A null sender makes every piece stop pulsing.
                TrackPieceSelected(null, null);
                AllTrackPiecesPlaced();
            }
        }

        private void SellbackConfirmMenuNoPressed()
        {
            // Declining a sale keeps placing mode intact if a bought piece is still waiting.
            if (!_placingTrackPiece)
            {
                TrackPieceSelected(null, null);
                AllTrackPiecesPlaced();
            }

        }

        private void SellbackConfirmMenuYesPressed()
        {
            // Confirming a sale always clears selection and placing mode.
            TrackPieceSelected(null, null);
            AllTrackPiecesPlaced();
        }

        #endregion

        #region Database

        private void StudentTrackDataSaved(object sender, Interface.Framework.StudentDataProviderEventArgs e)
        {
            if (!e.Success) Logger.Error("Unable to save student " + e.Key + " information.");
            else Logger.Debug("Successfully saved student " + e.Key + " information!");
        }

        private void StudentTrackDataDownloaded(object sender, Interface.Framework.StudentDataProviderEventArgs e)
        {
            if (e.Success)
            {
                var trackPieceNames = e.GetValue<string[]>();
                // No saved layout leaves the serialized track unchanged.
                if (trackPieceNames == null) return;
                // LOAD AND REPLACE TRACK SEGMENTS IF FOUND IN DATABASE
                for (var i = 0; i < trackPieceNames.Length; i++)
                {
                    var trackPiecePrefab = TrackPiecePrefabs.Find(x => x.name == trackPieceNames[i]);
                    // Names with no matching prefab, including null entries from slots never
                    // replaced, leave that slot as it is.
                    if (trackPiecePrefab == null) continue;

                    var trackPieceObject = Instantiator.Instantiate(trackPiecePrefab);
                    var trackPieceComponent = Instantiator.GetComponent<ITrackPiece>(trackPieceObject);

                    // Entry i goes to list index _replaceableMap[i], e.g. the third saved name
                    // replaces the piece at index 4.
                    var replaceIndex = _replaceableMap[i];
                    PlaceNewTrackPiece(TrackPieces[replaceIndex], trackPieceComponent, true);
                }
            }
        }

        #endregion
    }
}
