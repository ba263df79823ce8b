/*
 * Reads activity settings through an IDynamicDataProvider, optionally loading a JSON string into
 * it first. Dataset methods fetch one dataset's dictionary by number and convert a named entry,
 * while the location getters fetch typed values by a fixed key.
 */
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Framework;

namespace Imagine.Activities.YakkityYak
{
	public class YakkityYakDataProvider
	{
		private readonly IDynamicDataProvider _dynamicDataProvider;

		// default
		public YakkityYakDataProvider( IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		// data set from JSON string
		public YakkityYakDataProvider( string json, IDynamicDataProvider dynamicDataProvider ) : this( dynamicDataProvider )
		{
			_dynamicDataProvider.LoadJson( json );
		}

		public List<string> GetTargetSkillsForDataset( int dsNum )
		{
			List<string> targetSkills = null;
			Dictionary<string, object> dsJson = _dynamicDataProvider.GetDatasetJson( dsNum );

			// The dictionary indexer throws KeyNotFoundException if the dataset has no
			// "TargetSkills" entry; the conversion is left to the provider.
			targetSkills = _dynamicDataProvider.ToStringList( dsJson["TargetSkills"] );

			return targetSkills;
		}

		public List<int> GetTargetSoundsForDataset( int dsNum )
		{
			List<int> targetSounds = null;
			Dictionary<string, object> dsJson = _dynamicDataProvider.GetDatasetJson( dsNum );

			int[] arr = _dynamicDataProvider.ToIntArray( dsJson["TargetSoundList"] );
			// The List constructor copies the converted array, so callers can change the returned
			// list without affecting the array.
			targetSounds = new List<int>( arr );


			return targetSounds;
		}

		public List<Point> GetBoxLocations()
		{
			// Each getter returns whatever the provider yields for its key; no null or count
			// checks are made here.
			return _dynamicDataProvider.Get<List<Point>>( "BoxLocations" );
		}

		public List<Point> GetOpenBoxLocations()
		{
			return _dynamicDataProvider.Get<List<Point>>( "OpenBoxLocations" );
		}

		public List<Point> GetClosedBoxLocations()
		{
			return _dynamicDataProvider.Get<List<Point>>( "ClosedBoxLocations" );
		}

		public List<Point> GetVideoFrameLocations()
		{
			return _dynamicDataProvider.Get<List<Point>>( "PtsVideoFrame" );
		}

		public List<List<Point>> GetStarLocations()
		{
			// Returns one list of points per entry stored under "PtsStar".
			return _dynamicDataProvider.Get<List<List<Point>>>( "PtsStar" );
		}

		public List<int> GetBackgroundScrollYValues()
		{
			return _dynamicDataProvider.Get<List<int>>( "BackgroundScroll" );
		}



	}
}
