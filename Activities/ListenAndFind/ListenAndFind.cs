/*
 * Runs a listen-and-find activity as a state machine: each [State] method switches on
 * StateManager.Interaction, and the drag-and-drop event handlers move between states with
 * GoToState. The constructor reads the dataset, and Intro loads the media and builds the
 * drag-and-drop component. The activity then loops through PlayQuestion, where picking up item i
 * is right only for question i and dropping it is right only on hot spot i. Wrong picks and wrong
 * drops play feedback, and from the second miss on they highlight the right item or hot spot. The
 * per-question lists filled by LoadQuestionMedia share the question index, which CorrectAnswer
 * advances until ActivityComplete.
 */
using System;
using Imagine.Interface;
using Imagine.Interface.Sprites;
using Imagine.Interface.Event;
using Imagine.Interface.Attributes;
using Imagine.Interface.Media;
using Imagine.Interface.Enum;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.ListenAndFind
{
    [ActivityVisibility(ReleaseLevel.Release, ReleaseVisibility.Internal)]
    public class ListenAndFind : Activity
    {
        /// <summary>
        /// State numbers passed to StateManager.GoToState; each one names one [State] method below.
        /// </summary>
        protected const int IntroState = 100;
        protected const int PlayQuestionState = 200;
            /// <summary>
            /// Not a state but an interaction number inside PlayQuestionState:
            /// IncorrectItemPickedUp resumes there at interaction 2 to replay the question without
            /// the conversation steps.
            /// </summary>
            protected const int PlayQuestionAudioInteraction = 2;
        protected const int CorrectAnswerState = 300;
        protected const int IncorrectAnswerState = 400;
        protected const int IncorrectItemPickedUpState = 500;
        protected const int ActivityCompleteState = 600;
        protected const int HilightCorrectItemState = 700;
        protected const int HilightCorrectLocationState = 800;

        /// <summary>
        /// Used once, in Intro interaction 4, to build _dragAndDrop; every state after Intro relies
        /// on that instance.
        /// </summary>
        private IDragAndDropFactory factory;
        private IDragAndDrop _dragAndDrop;

        private ListenAndFindData _listenAndFindData;

        /// <summary>
        /// removedConversationPart holds the last clip of the current conversation between
        /// PlayQuestion interactions 0 and 1, and is null otherwise.
        /// </summary>
        private IAudio splashScreenAudio, introAudio, letsgoAudio, removedConversationPart;

        /// <summary>
        /// Clip lists built in LoadQuestionMedia; DistractorAudio and DistractorAudio2 are set to
        /// null when they end up empty, so lookups test both for null and for Count.
        /// </summary>
        private List<IAudio> DistractorAudio, DistractorAudio2, IncorrectItemAudio, HilightItemAudio, IncorrectLocationAudio, CorrectLocationAudio;
        /// <summary>
        /// QuestionAudio has one sequence per question; Conversation has one sequence per answer
        /// entry, which may be empty.
        /// </summary>
        private List<AudioSequence> QuestionAudio, Conversation;

        private ISprite splashScreen, itemContainer, background;

        /// <summary>
        /// ItemSprites, PlacedItemSprites, HilightedSprite and HilightedLocationSprite are filled
        /// together, one entry per answer with a target graphic, so index i refers to the same item
        /// in each of them.
        /// </summary>
        private List<ISprite> ItemSprites, PlacedItemSprites, HilightedSprite, HilightedLocationSprite;
        /// <summary>
        /// DropScales gets one value per answer with a target graphic and DropRadii one per answer
        /// entry; both go to the factory together with the hot spots.
        /// </summary>
        private List<double> DropScales, DropRadii;

        /// <summary>
        /// incorrectItemPickedUpIndex and incorrectHotSpotIndex are set by the handlers before the
        /// feedback states are entered. The two counters are reset only in CorrectAnswer, so from
        /// the second miss on, every further miss on the same question goes straight to a
        /// highlight.
        /// </summary>
        private int currentQuestionIndex, incorrectItemPickedUpIndex, incorrectHotSpotIndex,
                    numberOfQuestions, numberOfIncorrectItemsPickedUp, numberOfIncorrectLocationsSelected;

        /// <summary>
        /// False until the current question's conversation has been played or an item has been
        /// picked up; PlayQuestion plays the conversation only while it is false.
        /// </summary>
        private bool conversationPlayed;

        /// <summary>
        /// Read-only accessors that expose internal state to subclasses.
        /// </summary>
        protected IDragAndDrop test_dragAndDrop
        {
            get { return _dragAndDrop; }
        }

        protected List<ISprite> test_ItemSprites
        {
            get { return ItemSprites; }
        }

        protected List<Point> test_DropLocations
        {
            get { return _listenAndFindData.HotSpots; }
        }

        protected int test_CurrentQuestionIndex
        {
            get { return currentQuestionIndex; }
        }

        public ListenAndFind(ActivityDependencies dependencies, IDragAndDropFactory dragAndDropFactory) : base(dependencies)
        {
            factory = dragAndDropFactory;

            // The dataset is read once, here, so LoadQuestionMedia can later build its lists from
            // _listenAndFindData during Intro.
            _listenAndFindData = new ListenAndFindDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
        }

        [State(IntroState)]
        public void Intro()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Starts at question 0; the splash graphic and its audio must exist before
                    // interaction 2 plays them.
                    currentQuestionIndex = 0;
                    LoadSplashScreen();
                    break;
                case 1:
                    StateManager.WaitFor(Delay(3000, true));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(splashScreenAudio));
                    // Media loads while the splash audio plays, so ItemSprites and the other lists
                    // exist before interaction 4 passes them to the factory.
                    LoadMedia();
                    break;
                case 3:
                    StateManager.WaitFor(Delay(IncorrectItemPickedUpState, true));
                    splashScreen.Dispose();
                    break;
                case 4:
                    EnableUserInput(15 * 1000);
                    // Hot spots, radii, scales and item sprites are matched by index, so hot spot
                    // i is the drop target for item i. The pick-up handler attached here is
                    // removed and added again in PlayQuestion.
                    _dragAndDrop = factory.Create(_listenAndFindData.HotSpots, DropRadii, DropScales, ItemSprites, itemContainer, 1);
                    _dragAndDrop.OnItemPickedUpHandler += OnItemPickedUp;
                    break;
                case 5:
                    // Each item is briefly replaced by its highlighted graphic at the same parent
                    // and location, with the placed graphics hidden, through a one-second pause
                    // and the intro audio; interaction 7 swaps them back.
                    for (int i = 0; i < ItemSprites.Count; i++)
                    {
                        HilightedSprite[i].ChangeParentTo(ItemSprites[i].ParentSprite);
                        HilightedSprite[i].CenterRegPoint();
                        HilightedSprite[i].Location = ItemSprites[i].Location;
                        HilightedSprite[i].Enable();
                        ItemSprites[i].Visible = false;
                        PlacedItemSprites[i].Visible = false;
                    }
                    StateManager.WaitFor(Delay(1000, true));
                    break;
                case 6:
                    StateManager.WaitFor(AudioManager.Play(introAudio));
                    break;
                case 7:
                    for (int i = 0; i < ItemSprites.Count; i++)
                    {
                        ItemSprites[i].Visible = true;
                        HilightedSprite[i].Visible = false;
                    }
                    break;
                case 8:
                    // Cleared so that the first question plays its conversation.
                    conversationPlayed = false;
                    StateManager.GoToState(PlayQuestionState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(PlayQuestionState)]
        public void PlayQuestion()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The conversation's last clip is taken off and kept in
                    // removedConversationPart, so the rest plays now and the last clip plays in
                    // interaction 1, after clicking is enabled. Example: a three-clip conversation
                    // plays clips 1 and 2 here and clip 3 next. A null or empty conversation plays
                    // nothing.
                    if (!conversationPlayed)
                    {
                        if (Conversation[currentQuestionIndex] != null && Conversation[currentQuestionIndex].Audios.Count > 0)
                        {
                            int removeIndex = Conversation[currentQuestionIndex].Audios.Count - 1;
                            removedConversationPart = Conversation[currentQuestionIndex].Audios[removeIndex];
                            Conversation[currentQuestionIndex].Audios.Remove(removedConversationPart);
                            StateManager.WaitFor(AudioManager.Play(Conversation[currentQuestionIndex]));
                            break;
                        }
                    }
                    break;
                case 1:
                    _dragAndDrop.EnableClickingOnAllItems();
                    // The handler is removed before it is added, here and in interaction 3, so
                    // there is only ever one subscription.
                    _dragAndDrop.OnItemPickedUpHandler -= OnItemPickedUp;
                    _dragAndDrop.OnItemPickedUpHandler += OnItemPickedUp;
                    // The removed clip is put back at the end so the sequence is whole again if
                    // the question replays. The field is cleared so a later pass through
                    // interaction 1 plays nothing.
                    if (removedConversationPart != null)
                    {
                        StateManager.WaitFor(AudioManager.Play(removedConversationPart));
                        Conversation[currentQuestionIndex].Audios.Add(removedConversationPart);
                        removedConversationPart = null;
                    }
                    break;
                case 2:
                    // On the first pass with a conversation, only the question's second clip
                    // plays, when the sequence has two, while the full question is still
                    // registered as the last instruction. On later passes, or without a
                    // conversation, the full question plays as an instruction.
                    if (!conversationPlayed)
                    {
                        if (Conversation[currentQuestionIndex] != null && Conversation[currentQuestionIndex].Audios.Count > 0)
                        {
                            if (QuestionAudio[currentQuestionIndex].Audios.Count > 1)
                            {
                                StateManager.WaitFor(AudioManager.Play(QuestionAudio[currentQuestionIndex].Audios[1]));
                            }
                            AudioManager.SetLastInstruction(QuestionAudio[currentQuestionIndex]);
                            conversationPlayed = true;
                            break;
                        }
                    }
                    StateManager.WaitFor(AudioManager.PlayInstruction(QuestionAudio[currentQuestionIndex]));
                    break;
                case 3:
                    // Clicking and the handler are set again here because HilightCorrectLocation
                    // enters this state at interaction 3 after removing the handler.
                    _dragAndDrop.EnableClickingOnAllItems();
                    _dragAndDrop.OnItemPickedUpHandler -= OnItemPickedUp;
                    _dragAndDrop.OnItemPickedUpHandler += OnItemPickedUp;
                    break;
                default:
                    // Any later interaction number goes to RepeatInteraction; leaving the state is
                    // left to the GoToState calls in the event handlers.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(CorrectAnswerState)]
        public void CorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Input and both handlers are switched off first, so no further pick-up or
                    // drop can change state during the feedback.
                    _dragAndDrop.DisableClickingOnAllItems();
                    _dragAndDrop.DisableDraggingOnAllItems();
                    _dragAndDrop.OnAnswerSelectedHandler -= OnAnswerSelected;
                    _dragAndDrop.OnItemPickedUpHandler -= OnItemPickedUp;
                    // The dropped item is swapped for its placed graphic at the same parent and
                    // location, then locked where it was dropped.
                    int i = _dragAndDrop.GetActiveSpriteIndex();
                    ItemSprites[i].Visible = false;
                    PlacedItemSprites[i].ChangeParentTo(ItemSprites[i].ParentSprite);
                    PlacedItemSprites[i].CenterRegPoint();
                    PlacedItemSprites[i].Location = ItemSprites[i].Location;
                    PlacedItemSprites[i].Visible = true;

                    _dragAndDrop.LockActiveItemsLocation();
                    break;
                case 1:
                    // The miss counts start again for the next question.
                    numberOfIncorrectItemsPickedUp = 0;
                    numberOfIncorrectLocationsSelected = 0;
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(CorrectLocationAudio[currentQuestionIndex]));
                    break;
                case 3:
                    // Example: with 3 questions the index goes 0, 1, 2, and reaching 3 ends the
                    // activity; otherwise the next question plays with its conversation.
                    currentQuestionIndex++;
                    if (currentQuestionIndex >= numberOfQuestions)
                    {
                        StateManager.GoToState(ActivityCompleteState);
                    }
                    else
                    {
                        conversationPlayed = false;
                        StateManager.GoToState(PlayQuestionState);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(IncorrectAnswerState)]
        public void IncorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _dragAndDrop.DisableClickingOnAllItems();
                    _dragAndDrop.DisableDraggingOnAllItems();
                    _dragAndDrop.OnAnswerSelectedHandler -= OnAnswerSelected;
                    _dragAndDrop.OnItemPickedUpHandler -= OnItemPickedUp;
                    // IncorrectItemAudio has one entry per answer with a target graphic and is
                    // looked up by the dropped item. IncorrectLocationAudio, checked in the next
                    // step, has one entry per answer entry, null where there is no clip, and is
                    // looked up by the hot spot the item landed on.
                    if (IncorrectItemAudio[incorrectItemPickedUpIndex] != null)
                    {
                        StateManager.WaitFor(AudioManager.Play(IncorrectItemAudio[incorrectItemPickedUpIndex]));
                        break;
                    }
                    break;
                case 1:
                    if (IncorrectLocationAudio[incorrectHotSpotIndex] != null)
                    {
                        StateManager.WaitFor(AudioManager.Play(IncorrectLocationAudio[incorrectHotSpotIndex]));
                        break;
                    }
                    break;
                case 2:
                    // The first wrong drop makes the count 1 and goes on to reset the item and
                    // replay the question. The second makes it 2 and jumps to
                    // HilightCorrectLocation, which does its own reset.
                    if (++numberOfIncorrectLocationsSelected >= 2)
                    {
                        StateManager.GoToState(HilightCorrectLocationState);
                        break;
                    }
                    break;
                case 3:
                    _dragAndDrop.ResetActiveItemLocation();
                    break;
                case 4:
                    // Re-enters at interaction 0. conversationPlayed is already true from the
                    // pick-up, so no conversation plays and interaction 2 replays the full
                    // question.
                    StateManager.GoToState(PlayQuestionState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(HilightCorrectItemState)]
        public void HilightCorrectItem()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // These lists are indexed by question. HilightItemAudio is padded with nulls
                    // as DistractorAudio is, and a question without a highlight clip plays none.
                    HilightedSprite[currentQuestionIndex].Visible = true;
                    // The highlight uses the current question index, which is also the index of
                    // the item that answers it.
                    ItemSprites[currentQuestionIndex].Visible = false;
                    TryToWaitForAudio(HilightItemAudio, currentQuestionIndex);
                    break;
                case 1:
                    HilightedSprite[currentQuestionIndex].Visible = false;
                    ItemSprites[currentQuestionIndex].Visible = true;
                    break;
                case 2:
                    _dragAndDrop.ResetActiveItemLocation();
                    break;
                case 3:
                    // Goes back to interaction 0; conversationPlayed is already true, so only the
                    // question replays.
                    StateManager.GoToState(PlayQuestionState);
                    break;
            }
        }

        [State(IncorrectItemPickedUpState)]
        public void IncorrectItemPickedUp()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Clicks and drags are switched off and the wrong item goes back to its place
                    // before any feedback plays.
                    _dragAndDrop.DisableClickingOnAllItems();
                    _dragAndDrop.DisableDraggingOnAllItems();
                    _dragAndDrop.ResetActiveItemLocation();
                    _dragAndDrop.OnItemPickedUpHandler -= OnItemPickedUp;
                    break;
                case 1:
                    // DistractorAudio is padded with nulls so that each clip sits at its item's
                    // index, up to the last item with a clip. The list is null when no distractor
                    // has audio.
                    if (DistractorAudio != null && DistractorAudio.Count > incorrectItemPickedUpIndex && DistractorAudio[incorrectItemPickedUpIndex] != null)
                    {
                        StateManager.WaitFor(AudioManager.Play(DistractorAudio[incorrectItemPickedUpIndex]));
                        break;
                    }
                    break;
                case 2:
                    // DistractorAudio2 is padded by item index when built but is read here with
                    // the current question index, not with the picked item's index.
                    if (DistractorAudio2 != null && DistractorAudio2.Count > currentQuestionIndex)
                    {
                        StateManager.WaitFor(AudioManager.Play(DistractorAudio2[currentQuestionIndex]));
                        break;
                    }
                    break;
                case 3:
                    // Example: the first wrong item makes the count 1 and moves on to interaction
                    // 4; the second makes it 2 and goes to HilightCorrectItem instead.
                    if (++numberOfIncorrectItemsPickedUp >= 2)
                    {
                        StateManager.GoToState(HilightCorrectItemState);
                        break;
                    }
                    break;
                case 4:
                    // Resumes at interaction 2 and skips the conversation and handler setup.
                    // OnItemPickedUp has already set conversationPlayed, so the full question
                    // plays, and interaction 3 then re-enables clicking.
                    StateManager.GoToState(PlayQuestionState, PlayQuestionAudioInteraction);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Plays list[index] and waits for it only when the index is in range and the entry is not
        /// null; otherwise no wait is registered.
        /// </summary>
        private void TryToWaitForAudio(List<IAudio> list, int index)
        {
            if (list.Count > index) {
                if (list[index] != null)
                {
                    StateManager.WaitFor(AudioManager.Play(list[index]));
                }
            }
        }

        [State(HilightCorrectLocationState)]
        public void HilightCorrectLocation()
        {
            Point location;
            switch (StateManager.Interaction)
            {
                case 0:
                    // The droppable location is offset by the item container's location. For
                    // example, a location of (300, 200) with the container at (30, 6) gives (270,
                    // 194), where the highlight is centred under the item sprites' parent.
                    location = _dragAndDrop.DroppableLocations[currentQuestionIndex] - itemContainer.Location;
                    // HilightedLocationSprite is read by question index, and the bounds and null
                    // checks skip a missing entry.
                    if (HilightedLocationSprite.Count > currentQuestionIndex && HilightedLocationSprite[currentQuestionIndex] != null)
                    {
                        HilightedLocationSprite[currentQuestionIndex].ChangeParentTo(ItemSprites[currentQuestionIndex].ParentSprite);
                        HilightedLocationSprite[currentQuestionIndex].CenterRegPoint();
                        HilightedLocationSprite[currentQuestionIndex].Location = location;
                        HilightedLocationSprite[currentQuestionIndex].Visible = true;
                    }
                    break;
                case 2:
                    // Replays the full question while the hot spot stays highlighted.
                    StateManager.WaitFor(AudioManager.PlayInstruction(QuestionAudio[currentQuestionIndex]));
                    break;
                case 3:
                    if (HilightedLocationSprite.Count > currentQuestionIndex && HilightedLocationSprite[currentQuestionIndex] != null)
                    {
                        HilightedLocationSprite[currentQuestionIndex].Visible = false;
                    }
                    _dragAndDrop.ResetActiveItemLocation();
                    _dragAndDrop.OnItemPickedUpHandler -= OnItemPickedUp;
                    // Enters PlayQuestion at interaction 3, which re-enables clicking and adds
                    // back the handler removed here, skipping the conversation and the question
                    // audio that just played.
                    StateManager.GoToState(PlayQuestionState, 3);
                    break;
            }
        }

        [State(ActivityCompleteState)]
        public void ActivityComplete()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Items stop responding before the nav bar is updated and the closing
                    // instruction plays.
                    _dragAndDrop.DisableClickingOnAllItems();
                    _dragAndDrop.DisableDraggingOnAllItems();
                    EnableUserInput(15 * 1000);
                    break;
                case 1:
                    NavBar.EnableButton(NavBarButton.Replay, false);
                    NavBar.LegacyShow(false, false);
                    NavBar.StartFlashing(NavBarButton.Replay);
                    StateManager.WaitFor(AudioManager.PlayInstruction(letsgoAudio));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        private void OnAnswerSelected(object sender, AnswerSelectedArgs args)
        {
            // Any hot spot highlight that is showing is hidden before the result is known.
            if (HilightedLocationSprite.Count > currentQuestionIndex && HilightedLocationSprite[currentQuestionIndex] != null)
            {
                HilightedLocationSprite[currentQuestionIndex].Visible = false;
            }
            // Item i belongs on hot spot i, so a drop is correct only when the two indexes match.
            // On a miss both indexes are kept for the lookups in IncorrectAnswer.
            if (args.ItemIndex == args.DropLocationIndex)
            {
                StateManager.GoToState(CorrectAnswerState);
            }
            else
            {
                incorrectHotSpotIndex = args.DropLocationIndex;
                incorrectItemPickedUpIndex = args.ItemIndex;
                StateManager.GoToState(IncorrectAnswerState);
            }
        }

        private void OnReplayBtnPressed(object sender, System.EventArgs args)
        {
            StateManager.GoToState(PlayQuestionState);
        }

        private void OnItemPickedUp(object sender, ItemPickedUpArgs args)
        {
            // Picking up any item marks the conversation as done, so a later return to
            // PlayQuestion replays only the question.
            conversationPlayed = true;
            // Item i answers question i, so any other item leads to distractor feedback. The right
            // item becomes draggable and gets a drop handler; OnAnswerSelected is added on each
            // correct pick-up and removed in the answer states.
            if (currentQuestionIndex != args.ItemIndex)
            {
                incorrectItemPickedUpIndex = args.ItemIndex;
                StateManager.GoToState(IncorrectItemPickedUpState);
            }
            else
            {
                _dragAndDrop.EnableDraggingOnAllItems();
                _dragAndDrop.OnAnswerSelectedHandler += OnAnswerSelected;
            }
        }

        private void LoadSplashScreen()
        {
            splashScreen = InitializeGraphic("SplashScreen");
            splashScreen.ZIndex = 100;
            splashScreen.Location = Point.Origin;

            splashScreenAudio = InitializeAudio("Splash", AudioType.Instruction);
            letsgoAudio = InitializeAudio("LetsGo", AudioType.Instruction);

            introAudio = InitializeAudio("Intro", AudioType.Instruction);
        }

        private void LoadMedia()
        {
            LoadQuestionMedia();

            background = InitializeGraphic("Background");

            background.Location = Point.Origin;

            itemContainer = InitializeGraphic("ItemContainer");

            // Fixed size and placement of the item container; its location is also the offset used
            // in HilightCorrectLocation.
            itemContainer.Width = 740;
            itemContainer.Location = new Point(30, 6);
            itemContainer.Height = 120;
        }

        private void LoadQuestionMedia()
        {
            ItemSprites = new List<ISprite>();
            PlacedItemSprites = new List<ISprite>();
            HilightedSprite = new List<ISprite>();
            HilightedLocationSprite = new List<ISprite>();
            DistractorAudio = new List<IAudio>();
            DistractorAudio2 = new List<IAudio>();
            HilightItemAudio = new List<IAudio>();
            IncorrectItemAudio = new List<IAudio>();
            IncorrectLocationAudio = new List<IAudio>();
            CorrectLocationAudio = new List<IAudio>();
            QuestionAudio = new List<AudioSequence>();
            DropScales = new List<double>();
            DropRadii = new List<double>();

            Conversation = new List<AudioSequence>();

            // Conversation clips are numbered across all answers, starting at 1. With
            // ConversationCount 2 and then 3, the first answer gets Conversation_1 and _2 and the
            // second gets _3 to _5.
            int conversationIndex = 1;

            foreach (ListenAndFindQuestionData data in _listenAndFindData.Answers)
            {
                // Only answers with a target graphic become questions. Each adds item, placed,
                // highlighted and hot spot graphics, item and correct audio, a question sequence
                // and a drop scale, and counts toward numberOfQuestions.
                if (data.TargetGraphic != null)
                {
                    ItemSprites.Add(InitializeGraphic(data.TargetGraphic));

                    PlacedItemSprites.Add(InitializeGraphic(data.TargetGraphic + "Placed"));

                    HilightedSprite.Add(InitializeGraphic(data.TargetGraphic + "Highlighted"));

                    HilightedLocationSprite.Add(InitializeGraphic(data.HilightedHotSpotGraphic));

                    IncorrectItemAudio.Add(InitializeAudio(data.IncorrectItemAudio, AudioType.Instruction));

                    // A question without its own clip falls back to the shared Correct_sfx sound.
                    if (data.CorrectAudio != null)
                    {
                        CorrectLocationAudio.Add(InitializeAudio(data.CorrectAudio, AudioType.Instruction));
                    }
                    else
                    {
                        CorrectLocationAudio.Add(InitializeAudio("Correct_sfx", AudioType.Instruction));
                    }

                    AudioSequence QuestionSequence = new AudioSequence();

                    // The sequence holds zero, one or two clips; PlayQuestion plays index 1 on its
                    // own when there are two.
                    if (data.QuestionAudio != null)
                    {
                        QuestionSequence.Audios.Add(InitializeAudio(data.QuestionAudio, AudioType.VoiceOver));
                    }
                    if (data.QuestionAudio2 != null)
                    {
                        QuestionSequence.Audios.Add(InitializeAudio(data.QuestionAudio2, AudioType.VoiceOver));
                    }
                    QuestionAudio.Add(QuestionSequence);

                    DropScales.Add(data.DropPercent);

                    numberOfQuestions++;
                }

                // These are added for every answer entry, with or without a target graphic.
                // IncorrectLocationAudio keeps a null where there is no clip, so it stays indexed
                // by hot spot.
                DropRadii.Add(data.Radius);

                if (data.IncorrectLocationAudio != null)
                {
                    IncorrectLocationAudio.Add(InitializeAudio(data.IncorrectLocationAudio, AudioType.Instruction));
                }
                else {
                    IncorrectLocationAudio.Add(null);
                }

                AudioSequence convoPart = new AudioSequence();
                for (int conversation = 0; conversation < data.ConversationCount; conversation++)
                {
                    convoPart.Audios.Add(InitializeAudio("Conversation_" + conversationIndex, AudioType.VoiceOver));
                    conversationIndex++;
                }
                Conversation.Add(convoPart);
            }

            // Each distractor's clips are placed at its ItemIndex by padding with nulls: a clip
            // for ItemIndex 3 added to a one-entry list first adds nulls at 1 and 2. Distractors
            // are read in list order, so an ItemIndex lower than the current count gets its clip
            // appended at the end.
            for (int i = 0; i < _listenAndFindData.Distractors.Count; i++)
            {

                if (_listenAndFindData.Distractors[i].DistractorAudio != null)
                {
                    while(DistractorAudio.Count < _listenAndFindData.Distractors[i].ItemIndex)
                    {
                        DistractorAudio.Add(null);
                    }

                    DistractorAudio.Add(InitializeAudio(_listenAndFindData.Distractors[i].DistractorAudio, AudioType.Instruction));
                }

                if (_listenAndFindData.Distractors[i].DistractorAudio2 != null)
                {
                    while (DistractorAudio2.Count < _listenAndFindData.Distractors[i].ItemIndex)
                    {
                        DistractorAudio2.Add(null);
                    }

                    DistractorAudio2.Add(InitializeAudio(_listenAndFindData.Distractors[i].DistractorAudio2, AudioType.Instruction));
                }

                if (_listenAndFindData.Distractors[i].HilightDistractorAudio != null)
                {
                    while (HilightItemAudio.Count < _listenAndFindData.Distractors[i].ItemIndex)
                    {
                        HilightItemAudio.Add(null);
                    }

                    HilightItemAudio.Add(InitializeAudio(_listenAndFindData.Distractors[i].HilightDistractorAudio, AudioType.Instruction));
                }
            }
            // Empty lists become null, which the lookups in IncorrectItemPickedUp and UnloadMedia
            // check for; HilightItemAudio stays a list, possibly an empty one.
            if (DistractorAudio.Count == 0)
            {
                DistractorAudio = null;
            }
            if (DistractorAudio2.Count == 0)
            {
                DistractorAudio2 = null;
            }
        }

        public void UnloadMedia()
        {
            // DistractorAudio may be null and IncorrectLocationAudio may hold nulls, so both are
            // checked before Dispose.
            if (DistractorAudio != null)
            {
                foreach (IAudio distractorAudio in DistractorAudio)
                {
                    if (distractorAudio != null)
                    {
                        distractorAudio.Dispose();
                    }
                }
            }

            foreach (IAudio distractorAudio in IncorrectItemAudio)
            {
                distractorAudio.Dispose();
            }

            foreach (IAudio incorrectLocationAudio in IncorrectLocationAudio)
            {
                if (incorrectLocationAudio != null)
                {
                    incorrectLocationAudio.Dispose();
                }
            }

            foreach (IAudio correctLocationAudio in CorrectLocationAudio)
            {
                correctLocationAudio.Dispose();
            }
            foreach (AudioSequence questionAudio in QuestionAudio)
            {
                // Each question sequence is disposed through the IAudio interface.
                IAudio sequenceAudio = (IAudio)questionAudio;
                sequenceAudio.Dispose();
            }
            foreach (ISprite itemSprite in ItemSprites)
            {
                itemSprite.Dispose();
            }

            background.Dispose();

            itemContainer.Dispose();

            splashScreenAudio.Dispose();
        }
    }
}
