/*
 * Ordering question: the options become draggable text boxes whose correct order is their order in
 * the data. Initialize builds the answer list, a hidden drag component and the drag-boxes audio.
 * SetUp makes that audio the first question audio and appends the click-to-submit audio when it
 * exists. When the drag audio starts, the component is styled, shuffled, laid out and shown. Each
 * finished drag enables the check button. On check, the component's own answer check decides
 * whether all options are highlighted before the base handler runs.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.PreAndPlacementTest
{
	class PassageComprehensionDragToOrder : PassageComprehensionPlayer
	{
		IAudio _dragTheBoxes;
		IDragToOrder _dragComponent;
		readonly IDragToOrderFactory _dragToOrderFactory;
		List<StringOrderPair> _theAnswerList;

		public PassageComprehensionDragToOrder(QuestionPlayerDependencies dependencies, IVerticalScrollPaneFactory scrollPaneFactory, IDragToOrderFactory dragFactory)
			:base(dependencies, scrollPaneFactory)
		{
			ShouldRandomize = false;
			SetUpAnswers = false;
			AllowsMultipleCorrects = true;
			_dragToOrderFactory = dragFactory;
		}

		public override WaitEvent[] Initialize()
		{
			var dls = base.Initialize().ToList();
			_theAnswerList = GetAnswers();

			_dragTheBoxes = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_dragboxes_audio", GetAudioTypeByAudioName("PPT_instruction_dragboxes_audio"));
			// Created hidden; it becomes visible only when the drag instruction starts.
			_dragComponent = _dragToOrderFactory.CreateWithMediaset(MediaSet, "temp_check", "temp_x", _theAnswerList, new Point(450, 250), 250, 24, FontFamily.Verdana);
			_dragComponent.Visible = false;
			
			QuestionDisposables.Add(_dragTheBoxes);
			QuestionDisposables.Add(_dragComponent);

			dls.Add(_dragTheBoxes.Download());
			dls.Add(_dragComponent.Download());

			return dls.ToArray();
		}

		public override void SetUp()
		{
			base.SetUp();
			QuestionAudioSequence.Audios[0] = _dragTheBoxes;

			if(ClickHereToSubmit != null)
				QuestionAudioSequence.Audios.Add(ClickHereToSubmit);
						
			_dragTheBoxes.Started += DragTheBoxesStarted;
		}
		
		public override void Dispose()
		{
			_dragTheBoxes.Started -= DragTheBoxesStarted;
			// OnDragEnded is attached in SetUpTheDragComponent, not in SetUp.
			_dragComponent.PressEnded -= OnDragEnded;

			base.Dispose();
		}
		
		void DragTheBoxesStarted(object sender, AudioEventArgs audioEventArgs)
		{
			SetUpTheDragComponent();
		}
		
		void SetUpTheDragComponent()
		{
			// The Visible check makes this body run once, so replaying the instruction neither
			// reattaches OnDragEnded nor reshuffles boxes already arranged.
			if(!_dragComponent.Visible)
			{
				_dragComponent.TextBackgroundColor = new Color(119, 97, 168);
				_dragComponent.HighlightColor = new Color(255, 226, 122);
				_dragComponent.HighlightOnDrag = true;
				_dragComponent.Enable();
				_dragComponent.PressEnded += OnDragEnded;
				_dragComponent.Shuffle();
				_dragComponent.Layout();
				_dragComponent.Visible = true;
			}
		}
		
		void OnDragEnded(object sender, System.EventArgs e)
		{
			// After any drag, click-here becomes the last instruction and the check button is
			// ungrayed and enabled.
			AudioManager.SetLastInstruction(ClickHereAudio);
			CheckButton.Ungray();
			CheckButton.Enable();
		}

		protected override void CheckButtonPressed(object sender, PressEventArgs e)
		{
			// Only a correct order highlights every option before base checking runs; a wrong
			// order leaves the highlights unchanged.
			var didscore = _dragComponent.CheckAnswers();
			if(didscore)
			{
				foreach (var opt in Options)
				{
					IHighlightable h = (IHighlightable)opt;
					h.Highlight();
				}
			}

			base.CheckButtonPressed(sender, e);
		}		
		
		List<StringOrderPair> GetAnswers()
		{
			var qs = Data.TestQuestionTestOptions.ToList();
			// Pairs each option's text with its data index. For example, options A, B, C become
			// (A,0), (B,1), (C,2), and this index order is the answer the component receives.
			var pairs = qs.Select((t, i) => new StringOrderPair(t.Text, i));
			return pairs.ToList();
		}
	}
}
