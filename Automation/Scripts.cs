/*
 * Reads and writes move scripts as XML with XmlSerializer, using the nested AutoScript wrapper as
 * the root, and parses "x, y" text into points. ReadScript returns only the inner move, or null
 * when the root does not deserialize as an AutoScript.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using QuaviTix;

namespace Imagine.Automation
{
	public static class Scripts
	{
		public static AutoMove ReadScript(string path)
		{
			var serializer = new XmlSerializer(typeof(AutoScript));
			using (var fs = File.OpenRead(path))
			{
				var script = serializer.Deserialize(fs) as AutoScript;
				if (script != null) return script.Move;
			}
			return null;
		}

		public static void WriteScript(string path)
		{
			// Writes a fixed sample move (a bounce ending at 100, 100 with time 1000), not caller
			// data.
			var test = new AutoScript
				           {
					           Move = new AutoMove
						                  {
							                  MoveType = "bounce",
							                  End = "100, 100",
							                  Time = 1000
						                  }
				           };
			var serializer = new XmlSerializer(typeof(AutoScript));
			using (var fs = File.OpenWrite(path))
			{
				serializer.Serialize(fs, test);
			}
		}

		public static Point GetPointFromString(string point)
		{
			// Only the first two comma-separated parts are used, so "100, 100, 5" gives (100,
			// 100); text with no comma throws before parsing.
			var elements = point.Split(',');

			// remove any spaces
			var strX = elements[0].Trim();
			var strY = elements[1].Trim();

			double x, y;
			// Either part failing to parse as a double throws the same generic exception.
			if (!double.TryParse(strX, out x) || !double.TryParse(strY, out y))
				throw new Exception("Invalid Point Conversion Exception");

			var newPoint = new Point(x, y);
			return newPoint;
		}

		#region Classes

		public class AutoScript
		{
			public AutoMove Move { get; set; }
		}

		public class AutoMove
		{
			public string MoveType { get; set; }
			public string End { get; set; }
			public uint Time { get; set; }
		}

		#endregion
	}
}
