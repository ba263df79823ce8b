/*
 * Returns a newly constructed CreateAComicData for the given dataset number on every call.
 */
using QuaviTix;
namespace Imagine.Activities.CreateAComic
{
	public static class CreateAComicStaticData
	{

		public static CreateAComicData GetDataSet(int dataSet)
		{
			return new CreateAComicData(dataSet);
		}
	}
}
