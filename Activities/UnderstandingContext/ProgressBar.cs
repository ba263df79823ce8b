/*
 * Shows a row of marker graphics, one per item, and keeps for each whether it is unanswered,
 * correct or incorrect. The constructor builds every marker from the activity, with optional
 * highlight and gray sprites attached. Width, Buffer and the location setters all end by placing
 * the markers again through ResetLocations. MarkCorrect and MarkIncorrect change a marker's look
 * and its stored state together, and making the bar visible applies those stored states again
 * through ResetStates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.UnderstandingContext
{
	internal class ProgressBar
	{
		#region public ProgressBar(num, empty, correct, incorrect)

		/// <summary>
		/// num markers are created, each from the empty graphic; the correct and incorrect graphics
		/// become its highlight and gray sprites only when their names are given, and every state
		/// starts as Unanswered.
		/// </summary>
		public ProgressBar(Activity activity, int num, string empty, string correct = null, string incorrect = null)
		{
			if (activity == null)
				throw new ArgumentNullException("activity");

			if (num < 1)
				throw new ArgumentException("num");

			if (string.IsNullOrEmpty(empty))
				throw new ArgumentException("empty");

			_activity = activity;
			_emptyName = empty;
			_correctName = correct;
			_incorrectName = incorrect;
			_points = new List<IGraphic>();
			_states = new List<ProgressState>();

			for (int i = 0; i < num; i++)
			{
				IGraphic newPoint = _activity.InitializeGraphic(_emptyName, null);

				if (!string.IsNullOrEmpty(_correctName))
				{
					newPoint.HighlightSprite = _activity.InitializeGraphic(_correctName, null);
				}

				if (!string.IsNullOrEmpty(_incorrectName))
				{
					newPoint.GraySprite = _activity.InitializeGraphic(_incorrectName, null);
				}

				_points.Add(newPoint);
				_states.Add(ProgressState.Unanswered);
			}
		}

		#endregion

		#region public enum ProgressState

		public enum ProgressState
		{
			Unanswered,
			Correct,
			Incorrect
		}

		#endregion

		#region public bool Visible { get; set; }

		/// <summary>
		/// Setting this clears every highlight and gray and applies the new visibility; when
		/// showing, ResetStates then applies the recorded states again, so results survive hiding
		/// and showing.
		/// </summary>
		public bool Visible
		{
			get { return _visible; }
			set 
			{
				_visible = value;

				foreach (IGraphic point in _points)
				{
					point.Unhighlight();
					point.Ungray();
					point.Visible = value;
				}

				if (_visible)
					ResetStates();
			}
		}

		#endregion

		#region public int ZIndex { get; set; }

		public int ZIndex
		{
			get { return _zindex; }
			set 
			{
				_zindex = value;
				foreach (IGraphic point in _points)
				{
					point.ZIndex = _zindex;
				}
			}
		}

		#endregion

		#region public double Width { get; set; }

		/// <summary>
		/// Derives the gap from the total width, based on the first marker's width. Example: width
		/// 100, marker width 10, 4 markers gives (100 - 10) / 3 = 30 and a gap of 30 - 10 = 20, so
		/// 4 * 10 + 3 * 20 = 100.
		/// </summary>
		public double Width
		{
			get { return _width; }
			set 
			{ 
				_width = value;

				double newWidth = _width - _points[0].Width;
				newWidth = newWidth / (_points.Count - 1);

				_buffer = newWidth - _points[0].Width;

				ResetLocations();
			}
		}

		#endregion

		#region public double Buffer { get; set; }

		/// <summary>
		/// The inverse of Width: a gap of 20 with 4 markers 10 wide gives a width of 40 + 60 = 100.
		/// </summary>
		public double Buffer
		{
			get { return _buffer; }
			set 
			{ 
				_buffer = value;

				_width = (_points[0].Width * _points.Count) + (_buffer * (_points.Count - 1));

				ResetLocations();
			}
		}

		#endregion

		#region public Point Location { get; set; }

		public Point Location
		{
			get { return _location; }
			set 
			{ 
				_location = value;
				ResetLocations();
			}
		}

		#endregion

		#region public double X { get; set; }

		public double X
		{
			get { return _location.X; }
			set 
			{
				_location.X = value;
				ResetLocations();
			}
		}

		#endregion

		#region public double Y { get; set; }

		public double Y
		{
			get { return _location.Y; }
			set 
			{
				_location.Y = value;
				ResetLocations();
			}
		}

		#endregion

		#region public int Count { get; }

		public int Count
		{
			get { return _points.Count; }
		}

		#endregion

		#region private void ResetLocations()

		/// <summary>
		/// Each marker after the first starts at the previous marker's X plus its width plus the
		/// gap, on the first marker's Y. Example: location (5, 0), width 10, gap 20 gives X values
		/// 5, 35, 65 and 95.
		/// </summary>
		private void ResetLocations()
		{
			// reset the first one, if it exists
			if (_points.Count > 0)
				_points[0].Location = _location;

			// now just go down the list and set the points from each previous
			for (int i = 1; i < _points.Count; i++)
			{
				_points[i].Location = new Point(_points[i - 1].Location.X + _points[i - 1].Width + _buffer, _points[i - 1].Location.Y);
			}
		}

		#endregion

		/// <summary>
		/// Clears both overlays on each marker first, so at most one of highlight or gray shows,
		/// matching its state.
		/// </summary>
		private void ResetStates()
		{
			for (int i = 0; i < Count; i++)
			{
				_points[i].Unhighlight();
				_points[i].Ungray();

				if (_states[i] == ProgressState.Correct)
				{
					_points[i].Highlight();
				}
				else if (_states[i] == ProgressState.Incorrect)
				{
					_points[i].Gray();
				}
			}
		}

		#region public void MarkCorrect(int index)

		/// <summary>
		/// Ungray runs before Highlight so an answer changed from incorrect shows only the correct
		/// look; the state is stored so Visible can apply it again.
		/// </summary>
		public void MarkCorrect(int index)
		{
			if (index >= _points.Count)
				throw new ArgumentOutOfRangeException("index");

			_points[index].Ungray();
			_points[index].Highlight();

			_states[index] = ProgressState.Correct;
		}

		#endregion

		#region public void MarkIncorrect(int index)

		/// <summary>
		/// Mirrors MarkCorrect: drops the highlight before graying.
		/// </summary>
		public void MarkIncorrect(int index)
		{
			if (index >= _points.Count)
				throw new ArgumentOutOfRangeException("index");

			_points[index].Unhighlight();
			_points[index].Gray();

			_states[index] = ProgressState.Incorrect;
		}

		#endregion

		#region public ProgressState GetState (int index)

		public ProgressState GetState(int index)
		{
			if (index >= _points.Count)
				throw new ArgumentOutOfRangeException("index");

			return _states[index];
		}

		#endregion

		#region public bool IsCorrect (int index)

		public bool IsCorrect(int index)
		{
			if (index >= _points.Count)
				throw new ArgumentOutOfRangeException("index");

			return _states[index] == ProgressState.Correct;
		}

		#endregion

		#region public bool IsIncorrect (int index)

		public bool IsIncorrect(int index)
		{
			if (index >= _points.Count)
				throw new ArgumentOutOfRangeException("index");

			return _states[index] == ProgressState.Incorrect;
		}

		#endregion

		#region public bool IsUnanswered (int index)

		public bool IsUnanswered(int index)
		{
			if (index >= _points.Count)
				throw new ArgumentOutOfRangeException("index");

			return _states[index] == ProgressState.Unanswered;
		}

		#endregion

		#region public void Dispose()

		/// <summary>
		/// Disposes each marker graphic in turn.
		/// </summary>
		public void Dispose()
		{
			foreach (var point in _points)
			{
				point.Dispose();
			}
		}

		#endregion

		private Activity _activity;
		private List<IGraphic> _points;
		private string _emptyName;
		private string _correctName;
		private string _incorrectName;
		private List<ProgressState> _states;
		private bool _visible;
		private int _zindex;
		private double _width;
		private double _buffer;
		private Point _location;
	}
}
