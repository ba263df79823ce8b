/*
 * Drives a pointer animation along stored paths, which are grouped into sequences played one at a
 * time. SetPathSequence shifts the given paths by the parent's location and splits them into
 * sequences by Group. The Play methods hand one sequence to the pointer controller, start it, and
 * advance CurrentIndex and the next index. LastPathRan removes the parent offset again.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Media;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Uniject.ActivityFramework;

namespace Imagine.Activities.Sprites
{
	public class Pointer : Graphic, IPointer
	{
		private readonly IPointerController _pointerController;

		private int _nextIndexToPlay;
		/// <summary>
		/// Each entry is one playable sequence. The list only grows here, since SetPathSequence
		/// appends and nothing in this class clears it.
		/// </summary>
		protected readonly List<PathInfo[]> _pathSequence;

		public bool AllSequencesPlayed
		{
			// True once the last sequence has been started, and also right away when the list is
			// empty.
			get { return _nextIndexToPlay == _pathSequence.Count; }
		}

		public int CurrentIndex { get; private set; }

		public bool IsNextPathConnected
		{
			get
			{
				if (_nextIndexToPlay >= _pathSequence.Count)
				{
					return false;
				}
				// Connected means the current sequence's last end point equals the next sequence's
				// first start point.
				return _pathSequence[CurrentIndex].Last().EndPoint == _pathSequence[_nextIndexToPlay].First().StartPoint;
			}
		}

		public PathInfo[] LastPathRan
		{
			get { return GetOriginalPath(CurrentIndex); }
		}

		private PathInfo[] GetOriginalPath(int index)
		{
			var paths = new List<PathInfo>();
			foreach (PathInfo pathInfo in _pathSequence[index])
			{
				paths.Add(pathInfo.Clone());
			}

			// Subtracts the parent's location at the time of this call, undoing the offset added
			// in SetPathSequence.
			if (ParentSprite != null)
			{
				foreach (PathInfo pathInfo in paths)
				{
					pathInfo.StartPoint -= ParentSprite.Location;
					pathInfo.EndPoint -= ParentSprite.Location;
					pathInfo.MidPoint1 -= ParentSprite.Location;
					pathInfo.MidPoint2 -= ParentSprite.Location;
				}
			}

			return paths.ToArray();
		}

		public void InitializeTrail(Color color, int startWidth, int endWidth, float secondsBeforeTrailFadesOut, bool resetAfterEachPath = true)
		{
			_pointerController.InitializeTrail(color, startWidth, endWidth, secondsBeforeTrailFadesOut, resetAfterEachPath);
		}

        public void SetPathSequence(params PathInfo[] pathsInfo)
		{
			var currentSequence = new List<PathInfo>();
			foreach (PathInfo pathInfo in pathsInfo)
			{
				// A clone is created to ensure that the passed in PathInfos do not get modified
				PathInfo transposedPathInfo = pathInfo.Clone();

				if (ParentSprite != null)
				{
					transposedPathInfo.StartPoint += ParentSprite.Location;
					transposedPathInfo.EndPoint += ParentSprite.Location;
					transposedPathInfo.MidPoint1 += ParentSprite.Location;
					transposedPathInfo.MidPoint2 += ParentSprite.Location;
				}

				// Groups 1, 1, -1, 2, 2, 1 yield the sequences [1, 1], [-1], [2, 2] and [1]. Group
				// -1 stands alone and flushes any pending group, and only consecutive equal groups
				// are merged.
				if (transposedPathInfo.Group == -1)
				{
					if (currentSequence.Count > 0)
					{
						_pathSequence.Add(currentSequence.ToArray());
						currentSequence.Clear();
					}
					_pathSequence.Add(new [] {transposedPathInfo});
				}
				else if (currentSequence.Count > 0 && currentSequence[0].Group != transposedPathInfo.Group)
				{
					_pathSequence.Add(currentSequence.ToArray());
					currentSequence.Clear();
					currentSequence.Add(transposedPathInfo);
				}
				else
				{
					currentSequence.Add(transposedPathInfo);
				}
			}
			// Flushes the last pending group.
			if (currentSequence.Count > 0)
			{
				_pathSequence.Add(currentSequence.ToArray());
			}
		}

		public void Stop()
		{
			_pointerController.Stop();
		}

		public void ResetToFirstSequence()
		{
			_nextIndexToPlay = CurrentIndex = 0;
		}

		public float GetDistanceToClosestPoint(Point currentPosition)
		{
			return _pointerController.GetDistanceToClosestPoint(currentPosition);
		}

		public PointerWaitEvent PlayFirstSequence()
		{
			return PlaySequenceAtIndex(0);
		}

		public PointerWaitEvent PlayNextSequence()
		{
			return PlaySequenceAtIndex(_nextIndexToPlay);
		}

		public PointerWaitEvent ReplayLastSequence()
		{
			return PlaySequenceAtIndex(CurrentIndex);
		}

	    public PointerWaitEvent PlaySequenceAtIndex(int index)
	    {
            // The start flag is cleared even when the index is out of range. In that case nothing
            // plays and the indexes stay as they were, but a wait event is still returned.
            HasStartBeenCalled = false;

            var pointerWaitEvent = new PointerWaitEvent(this);

	        if (index < _pathSequence.Count)
	        {
	            // The controller is stopped before the new sequence is loaded, and _internal_Start
	            // then begins playback.
	            _pointerController.Stop();
                Logger.Debug(string.Format("Playing pointer: '{0}' sequence: '{1}'", MediaName, index));
	            _pointerController.InitializePathSequence(_pathSequence[index]);
	            this._internal_Start();
	            CurrentIndex = index;
	            // The next index is one past this one, so PlayNextSequence walks the list in order
	            // and ReplayLastSequence repeats this index.
	            _nextIndexToPlay = index + 1;
	        }

            return pointerWaitEvent;
	    }

	    public bool HasStartBeenCalled { get; set; }
	    public bool HasOnStartedBeenCalled { get; set; }
	    public int PauseCount { get; set; }
	    public bool IsPaused
	    {
            // The pointer counts as paused while PauseCount is above zero.
            get { return PauseCount > 0; }
	    }
	    public bool IsPlaying
	    {
            // Playing requires that start has been flagged, no pause is outstanding, and the
            // controller itself reports playing.
            get { return HasStartBeenCalled && !IsPaused && _pointerController.IsPlaying; }
        }

	    public void OnStart()
	    {
	        _pointerController.Start();
	    }

	    public void OnStop()
	    {
	        _pointerController.Stop();
	    }

	    public void OnPause()
	    {
	        _pointerController.Pause();
	    }

	    public void OnResume()
	    {
	        _pointerController.Resume();
	    }

        public Pointer(
			IMediaSet mediaSet, 
			string mediaName, 
			IPointerController pointerController, 
			ISprite parentSprite, 
			LayoutManager layoutManager,
			BlinkManager blinkManager,
            FlashManager flashManager,
			MediaElementLoaderFactory mediaElementLoaderFactory,
		    TweenFactory tweenFactory,
            StateManager stateManager)
			: base(mediaSet, mediaName, pointerController, false, parentSprite, layoutManager, blinkManager, flashManager, mediaElementLoaderFactory, tweenFactory, stateManager)
		{
			_pointerController = pointerController;
            _pathSequence = new List<PathInfo[]>();
        }
	}
}
