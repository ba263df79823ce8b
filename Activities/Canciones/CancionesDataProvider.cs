/*
 * Maps a dataset number to what the Canciones activity needs. It reads the option text and audio
 * names from the dynamic data provider's JSON, says whether the "or" prompt applies, and gives a
 * fixed screen point for each option. Each query reads only its dataset argument, so callers pass
 * the same number to all three to keep options and points in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.Attributes;
using Imagine.Interface.Sprites;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Canciones
{
    public class CancionesDataProvider
    {
		private readonly IDynamicDataProvider _dynamicDataProvider;
		
		public CancionesDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		/// <summary>
		/// Chains to the first constructor so the field is set before LoadJson is called on it.
		/// </summary>
		public CancionesDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson(json);
		}

		public CancionesDatasetData GetDatasetData(int dataset)
		{
			// Expects the keys DatasetNum, SkillToScore and Options. DatasetNum goes through
			// Convert.ToInt32, so any numeric JSON value works, but the string casts throw on a
			// value that is not a string.
			Dictionary<string, object> datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);
			var cancionesDatasetData = new CancionesDatasetData
			{
				DatasetNum = Convert.ToInt32(datasetJson["DatasetNum"]),
				SkillToScore = (string) datasetJson["SkillToScore"],
				Options = new List<CancionesOptionData>()
			};
			// Options keep their JSON order, and Canciones uses that index to pair each option
			// with its point from OptionPoints.
			var jsonOptions = _dynamicDataProvider.ToArrayOfDictionaries(datasetJson["Options"]).ToList();
			foreach (var jsonOption in jsonOptions)
			{
				var obj = new CancionesOptionData
				{
					OptionText = (string) jsonOption["OptionText"],
					OptionAudio = (string) jsonOption["OptionAudio"]
				};
				cancionesDatasetData.Options.Add(obj);
			}

			return cancionesDatasetData;
		}

		public bool HasOrInstruction(int dataset)
		{
			// Only datasets 1, 2 and 11 leave out the "or" prompt; any other number, including
			// ones with no data, gets it.
			switch (dataset)
			{
				case 1:
				case 2:
				case 11:
					return false;
				default:
					return true;
			}
		}

		public Point[] OptionPoints(int dataset)
		{
			// Points are listed in option order. The counts are 3, 3, 5, 5, 5, 27, 30, 7, 12, 4
			// and 3 for datasets 1 to 6 and 8 to 12, and a dataset needs at least as many points
			// as it has options.
			switch (dataset)
			{
				case 1:
					return new[]
					{
						new Point(105, 112),
						new Point(105, 230),
						new Point(105, 350)
					};
				case 2:
					return new[]
					{
						new Point(75, 45),
						new Point(425, 45),
						new Point(250, 300)
					};
				case 3:
					return new[]
					{
						new Point(100, 40),
						new Point(425, 45),
						new Point(265, 230),
						new Point(30, 360),
						new Point(500, 360)
					};
				case 4:
					return new[]
					{
						new Point(160, 75),
						new Point(400, 75),
						new Point(600, 75),
						new Point(200, 375),
						new Point(475, 375)
					};
				case 5:
					return new[]
					{
						new Point(75, 200),
						new Point(225, 200),
						new Point(375, 165),
						new Point(450, 200),
						new Point(600, 200)
					};
				case 6:
					return new[]
					{
						new Point(90, 50),
						new Point(200, 50),
						new Point(280, 50),
						new Point(370, 50),
						new Point(470, 50),
						new Point(555, 50),
						new Point(630, 50),
						new Point(100, 190),
						new Point(200, 190),
						new Point(250, 190),
						new Point(340, 190),
						new Point(430, 190),
						new Point(500, 190),
						new Point(630, 190),
						new Point(60, 305),
						new Point(162, 320),
						new Point(275, 320),
						new Point(360, 320),
						new Point(480, 320),
						new Point(575, 320),
						new Point(660, 320),
						new Point(110, 465),
						new Point(200, 465),
						new Point(300, 465),
						new Point(420, 465),
						new Point(520, 465),
						new Point(620, 465),
					};
				// The last three points fill gaps in earlier rows; for example, (305, 70) falls
				// between x 240 and x 420 in the top row.
				case 8:
					return new[]
					{
						new Point(90, 100),
						new Point(165, 75),
						new Point(240, 100),
						new Point(420, 80),
						new Point(500, 100),
						new Point(575, 80),
						new Point(645, 100),
						new Point(175, 180),
						new Point(245, 190),
						new Point(275, 190),
						new Point(340, 180),
						new Point(415, 180),
						new Point(540, 200),
						new Point(135, 310),
						new Point(210, 290),
						new Point(285, 310),
						new Point(365, 310),
						new Point(435, 310),
						new Point(520, 310),
						new Point(110, 420),
						new Point(175, 410),
						new Point(250, 420),
						new Point(320, 420),
						new Point(395, 420),
						new Point(485, 420),
						new Point(555, 420),
						new Point(625, 420),
						new Point(305, 70),
						new Point(465, 180),
						new Point(590, 310)
					};
				case 9:
					return new[]
					{
						new Point(160, 75),
						new Point(435, 75),
						new Point(80, 225),
						new Point(310, 225),
						new Point(540, 225),
						new Point(175, 375),
						new Point(430, 375),
					};
				// A grid of 3 columns by 4 rows, with columns at x 50, 286 and 525 and rows at y
				// 50, 180, 310 and 440.
				case 10:
					return new[]
					{
						new Point(50, 50),
						new Point(286, 50),
						new Point(525, 50),
						new Point(50, 180),
						new Point(286, 180),
						new Point(525, 180),
						new Point(50, 310),
						new Point(286, 310),
						new Point(525, 310),
						new Point(50, 440),
						new Point(286, 440),
						new Point(525, 440)
					};
				// These are the options that Canciones resizes to 110 by 110 before placing them.
				case 11:
					return new[]
					{
						new Point(115, 365),
						new Point(485, 359),
						new Point(577, 75),
						new Point(217, 66)
					};
				case 12:
					return new[]
					{
						new Point(105, 330),
						new Point(503, 330),
						new Point(280, 53)
					};
				// Dataset 7 and any unlisted number end up here with a single point at the origin.
				default:
					return new[]
					{
						new Point(0,0)
					};
			}
			
		}
    }
}
