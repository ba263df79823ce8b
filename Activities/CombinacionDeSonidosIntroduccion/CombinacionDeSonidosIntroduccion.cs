/*
 * Runs the syllable-combination introduction with sound data in place of syllables, reusing the
 * syllable activity's media set and base behaviour. The constructor queues the borrowed media,
 * sets the sound-dataset flag and replaces the practice layout points. InitializeDatasetData then
 * loads the sounds variant of the dataset.
 */
using Imagine.Activities.CombinacionDeSilabasIntroduccion;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using QuaviTix;

namespace Imagine.Activities.CombinacionDeSonidosIntroduccion
{
	[ProductFeature(Product.Espanol)]
	[ActivityVisibility(ReleaseLevel.Candidate, ReleaseVisibility.Desktop)]
	public class CombinacionDeSonidosIntroduccion : Imagine.Activities.CombinacionDeSilabasIntroduccion.CombinacionDeSilabasIntroduccion
	{
		public CombinacionDeSonidosIntroduccion(ActivityDependencies dependencies) : base(dependencies)
		{
			StateManager.WaitFor(
				AddMediaFromAnotherMediaSet("CombinacionDeSilabasIntroduccion")
				);

			SonidoDataset = true;

			// There are four start slots and four target slots, one per car. Start slots are 180
			// apart horizontally and target slots are 165 apart.
			PracticeInitialPoints = new[] {
				new Point(60d, 173d),
				new Point(240d, 173d),
				new Point(420d, 173d),
				new Point(600d, 173d)
				};
			PracticeTargetPoints = new[] {
				new Point(143d, 361d),
				new Point(308d, 361d),
				new Point(473d, 361d),
				new Point(638d, 361d)
				};
			PracticeEnginePoint = new Point(-150d, 351d);
			// The long train shares its point with the first target slot.
			LongTrainPoint = new Point(143d, 361d);
		}

		protected override void InitializeDatasetData()
		{
			DatasetData = new CombinacionDeSilabasIntroduccionDataProvider(DynamicDataProvider).GetSonidosDatasetData(DataSet);
		}
	}
}
