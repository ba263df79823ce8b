/*
 * Menu item built from the text factory alone, with Gray overridden to do nothing.
 */
using QuaviTix;
using Imagine.Interface.Factory;


namespace Imagine.Activities.ActivityMenu
{
	public class Header : ActivityMenuItem
	{
		public Header(ITextFactory textFactory, IRectangleFactory rectangleFactory) : base(textFactory)
		{

		}

		public override void Gray()
		{
		}
	}
}
