using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using Imagine.Activities.PalabrasCompuestasIntroduccion;

namespace Imagine.Activities.PalabrasCompuestasPrueba
{
    /// <summary>
    /// Test variant of the introduction activity: the same plank tray, but the character kicks it
    /// apart and the learner rebuilds the broken planks.
    /// </summary>
    [ActivityVisibility(ReleaseLevel.StableRelease, ReleaseVisibility.Global)]
    [ProductFeature(Imagine.Interface.Enum.Product.Imagine)]
    public class PalabrasCompuestasPrueba : PalabrasCompuestasIntroduccion.PalabrasCompuestasIntroduccion   
    {
        private bool _fourWordDataset;

        public PalabrasCompuestasPrueba(ActivityDependencies dependencies)
            : base(dependencies)
        {
            // Media is borrowed from the introduction's media set, and the constructor waits for
            // it before loading data.
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("PalabrasCompuestasIntroduccion", true));

            // Dataset data must be loaded before SetUpLocations, which chooses the layout from the
            // word count.
            DatasetData = new PalabrasCompuestasPruebaDataProvider(DynamicDataProvider).GetDatasetData(DataSet);

            SetUpLocations();

            Scores = new Dictionary<string, short[]>();
        }

        private void SetUpLocations()
        {
            TrayGraphicName = "tray_3x";
            OffScreenLocation = new Point(850, 382);
            PruebaActivity = true;

            // Exactly three words selects the 3-slot layout; any other count, including zero,
            // falls through to the 4-slot layout, whose arrays hold four positions.
            if (DatasetData.WordData.Count == 3)
            {
                // Slots stack upward from y=382 toward y=34: 174 pixels apart for three words, 116
                // for four.
                EmptySlotLocations = new[] { new Point(449, 382), new Point(449, 208), new Point(449, 34) };
                LeftBrokenPlankLocations = new[] { new Point(84, 241), new Point(10, 129), new Point(15, 412) };
                RightBrokenPlankLocations = new[] { new Point(205, 14), new Point(270, 356), new Point(312, 148) };
                IconPlankLocations = new[] { new Point(56, 121), new Point(222, 88), new Point(193, 213) };
            }
            else
            {
                TrayGraphicName = "tray_4x";
                // This flag picks the punch animation and the plank fly-off sequence later on.
                _fourWordDataset = true;

                EmptySlotLocations = new[] { new Point(449, 382), new Point(449, 266), new Point(449, 150), new Point(449, 34) };
                LeftBrokenPlankLocations = new[] { new Point(70, 1), new Point(11, 116), new Point(42, 224), new Point(86, 436) };
                RightBrokenPlankLocations = new[] { new Point(314, 48), new Point(254, 158), new Point(144, 328), new Point(302, 351) };
                IconPlankLocations = new[] { new Point(52, 124), new Point(186, 210), new Point(218, 84), new Point(221, 352) };
            }
        }

        [State(2)]
        public void PruebaIntro_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // SETUP

                    // karate kid
                    KarateKid = InitializeAnimation(_fourWordDataset ? "punch_4x" : "punch_3x");

                    // first three planks to be stacked in the disconnected positions, then fades in sequentially
                    for (var i = 0; i < LargePlanks.Count; i++)
                    {
                        SetUpInitialPlank(i);
                    }

                    Instruct1 = InitializeAudio("instruct1", AudioType.Sfx);
                    break;
                case 3:
                    // ANIM 1

                    // fade in tray plank group
                    foreach(var plank in LargePlanks)
                    {
                        // Every plank fades over 500 ms, and the state waits for all the fades
                        // before moving to the next interaction.
                        StateManager.WaitFor(((ISprite)plank).FadeIn(500, 0));
                    }
                    break;
                case 4:
                    StateManager.WaitFor(Delay(800));
                    // Setting CurrentWord to the word count marks every word as already presented
                    // before control passes on.
                    CurrentWord = DatasetData.WordData.Count;
                    break;
                case 5:
                    // Interaction 6 and later are handled by the introduction's Intro_State
                    // through the default branch.
                    StateManager.GoToInteraction(6);
                    break;
                default:
                    Intro_State();
                    break;
            }
        }

        [State(3)]
        public void PruebaKarateKidAnim1_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // SETUP
                    OpenSlotIndex = 0; //set the this so it is interactable
                    InitializeBrokenPlanks();

                    Instruct2 = InitializeAudio("instruct2", AudioType.Narration);
                    Instruct3 = InitializeAudio("instruct2b", AudioType.Sfx);
                    break;
                case 2:
                    // ANIM 1

                    // animation key frame: plank tray wobbles from karate kid's kick
                    KarateKid.Play(true, -1, -1);
                    // The 1800 ms delay lets the kick reach the tray before the first plank flies
                    // off.
                    StateManager.WaitFor(Delay(1800));
                    break;
                case 3:
                    // animation key frame: 4-word tray - first plank flies off stage
                    // 3-word tray - second plank flies off stage
                    if (_fourWordDataset)
                    {
                        ((ISprite)LargePlanks[3]).MoveTo(OffScreenLocation, 100, EaseType.Linear);

                        // animation key frame: other three planks in the 4-word tray will move closer together
                        ((ISprite)LargePlanks[2]).MoveTo(EmptySlotLocations[0], 100, EaseType.Linear);
                        ((ISprite)LargePlanks[1]).MoveTo(EmptySlotLocations[1], 100, EaseType.Linear);
                        ((ISprite)LargePlanks[0]).MoveTo(EmptySlotLocations[2], 100, EaseType.Linear);
                    }
                    else
                    {
                        ((ISprite)LargePlanks[2]).MoveTo(OffScreenLocation, 100, EaseType.Linear);

                        // animation key frame: other two planks in the 3-word tray will move closer together
                        ((ISprite)LargePlanks[1]).MoveTo(EmptySlotLocations[0], 100, EaseType.Linear);
                        ((ISprite)LargePlanks[0]).MoveTo(EmptySlotLocations[1], 100, EaseType.Linear);
                    }
                    
                    // Each fly-off step waits 650 ms so the remaining planks finish sliding down
                    // toward slot 0 before the next one leaves. The highest-index plank leaves
                    // first.
                    StateManager.WaitFor(Delay(650));
                    break;
                case 4:
                    // animation key frame: first plank flies off stage
                    if (_fourWordDataset)
                    {
                        ((ISprite)LargePlanks[2]).MoveTo(OffScreenLocation, 100, EaseType.Linear);

                        // animation key frame: other two planks in the 4-word tray will move closer together
                        ((ISprite)LargePlanks[1]).MoveTo(EmptySlotLocations[0], 100, EaseType.Linear);
                        ((ISprite)LargePlanks[0]).MoveTo(EmptySlotLocations[1], 100, EaseType.Linear);
                    }
                    else
                    {
                        ((ISprite)LargePlanks[1]).MoveTo(OffScreenLocation, 100, EaseType.Linear);

                        // animation key frame: last plank will move closer to the karate kid
                        ((ISprite)LargePlanks[0]).MoveTo(EmptySlotLocations[0], 100, EaseType.Linear);
                    }

                    StateManager.WaitFor(Delay(650));
                    break;
                case 5:
                    // animation key frame: second plank flies off stage
                    if (_fourWordDataset)
                    {
                        ((ISprite)LargePlanks[1]).MoveTo(OffScreenLocation, 100, EaseType.Linear);

                        // animation key frame: last plank will move closer to the karate kid
                        ((ISprite)LargePlanks[0]).MoveTo(EmptySlotLocations[0], 100, EaseType.Linear);

                        // In the 3-word case this step sends off the last plank and adds no delay,
                        // because no plank is left to close the gap.
                        StateManager.WaitFor(Delay(650));
                    }
                    else
                    {
                        // animation key frame: third plank flies off stage
                        ((ISprite)LargePlanks[0]).MoveTo(OffScreenLocation, 100, EaseType.Linear);
                    }

                    break;
                case 6:
                    // animation key frame: only applies for four word presentation
                    // last plank flies off stage
                    if (_fourWordDataset)
                    {
                        ((ISprite)LargePlanks[0]).MoveTo(OffScreenLocation, 100, EaseType.Linear);

                        // Only the 4-word tray has a fourth plank to send off, so in the 3-word
                        // case this interaction does nothing.
                        StateManager.WaitFor(Delay(650));
                    }
                    break;
                case 7:
                    StateManager.WaitFor(Delay(2000));
                    break;
                case 8:
                    // dispose of karatekid and hide the planks
                    KarateKid.Dispose();
                    // The tray planks are hidden rather than removed, and in a test their icons
                    // are detached, before the broken planks are shown.
                    for (var i = 0; i < LargePlanks.Count; i++)
                    {
                        ((ISprite)LargePlanks[i]).Opacity = 0;
                        if (PruebaActivity)
                        {
                            ((ISprite)LargePlanks[i]).RemoveChild((ISprite)Icons[i]);
                        }
                    }
                    SetUpBrokenPlanks();
                    
                    StateManager.WaitFor(Delay(500));
                    break;
                case 9:
                    StateManager.WaitFor(AudioManager.PlayInstruction(Instruct2));
                    break;
                case 10:
                    AudioManager.PlayInstruction(Instruct3);
                    // Narration Instruct2 has already finished; Instruct3 plays while input is
                    // enabled, with a 15000 value passed to EnableUserInput.
                    EnableUserInput(15000);
                    break;
                default:
                    // Interactions not listed here fall back to the introduction's kick-animation
                    // state.
                    KarateKidAnim1_State();
                    break;
            }
        }
    }
}
