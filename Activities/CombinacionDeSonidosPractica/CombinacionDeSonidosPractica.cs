/*
 * Phoneme version of the syllable practice activity: it keeps the syllable practice's media and
 * flow but works with single sounds. The constructor queues the borrowed media and sets IsPhoneme
 * and a four-train tutorial. Init takes its word data from the sounds data provider.
 * InitializeTutorial places the tutorial trains and labels them with the sounds of a fixed
 * demonstration word.
 */
using Imagine.Activities.CombinacionDeSilabasPractica;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;

namespace Imagine.Activities.CombinacionDeSonidosPractica {
	[ProductFeature(Product.Espanol)]
	[ActivityVisibility(ReleaseLevel.Candidate, ReleaseVisibility.Desktop)]
	public partial class CombinacionDeSonidosPractica : Imagine.Activities.CombinacionDeSilabasPractica.CombinacionDeSilabasPractica {

	    public CombinacionDeSonidosPractica(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory) : base(dependencies, progressDotsFactory) {

            StateManager.WaitFor(AddMediaFromAnotherMediaSet("CombinacionDeSilabasPractica"));

            IsPhoneme = true;
            NumOfTrainsInTutorial = 4;
            ProgressDotsFactory = progressDotsFactory;
		}
        #region Custom Intialize
        protected override void Init() { 
            // The sounds provider ignores DataSet and returns its fixed single-word dataset.
            Data = new CombinacionDeSonidosPracticaDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
        }

        protected override void InitializeTutorial() {
            // Only the first NumOfTrainsInTutorial trains are placed, so TrainList must hold at
            // least that many. Each train's registration point moves to (0, Height), its
            // bottom-left corner. The train takes its slot from row index 2 of TrainLocations, its
            // highlight shifts 5 left and 6 up, and it is lowered by DistanceToMoveDown.
            var i = 0;

            while (i < NumOfTrainsInTutorial) {
                TrainList[i].RegPoint = new Point(0, TrainList[i].Height);
                TrainList[i].Location = TrainLocations[2][i];
                TrainList[i].ButtonHighlight.Location = new Point(TrainList[i].ButtonHighlight.Location.X - 5, TrainList[i].ButtonHighlight.Location.Y - 6);
                TrainList[i].Y = TrainList[i].Y + DistanceToMoveDown;
                TrainList[i].ZIndex = 1;
                i++;
            }

            // Labels are added in train order, so sound i sits on train i. Together the four spell
            // the word shown on the word train.
            SyllableTrainText.Add(InitializeText("m", Fontsize, TrainList[0]));
            SyllableTrainText.Add(InitializeText("e", Fontsize, TrainList[1]));
            SyllableTrainText.Add(InitializeText("s", Fontsize, TrainList[2]));
            SyllableTrainText.Add(InitializeText("a", Fontsize, TrainList[3]));
            WordTrainWord = InitializeText("mesa", Fontsize, WordTrain);
        }

        #endregion Custom Intialize

    }
}
