/*
 * Finds the last page of a book by probing page text.
 */
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Components;
using Imagine.Interface.Sprites;
namespace Imagine.Activities.CuentameUnCuento
{
	public partial class CuentameUnCuentoDataBook
	{
		private static CuentameUnCuentoDataConverter _dataConverter = new CuentameUnCuentoDataConverter();

		/// <summary>
		/// Reads pages from 1 upward until a page's text is null or empty. If pages 1 to 12 have
		/// text and 13 does not, it returns 12. If page 1 has no text, it returns 0.
		/// </summary>
		public static int DetermineEndPageIndex(int bookNumber, CuentameUnCuentoData data = null)
		{
			int currentPageOverall = 1;
			string pageText = GetPageTextProperties(bookNumber, currentPageOverall, data);
			while(!string.IsNullOrEmpty(pageText))
			{
				currentPageOverall++;
				pageText = GetPageTextProperties(bookNumber, currentPageOverall, data);
			}
			return currentPageOverall - 1;
		}
	}
}
