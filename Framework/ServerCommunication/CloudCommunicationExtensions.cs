/*
 * Maps a product to its cloud name: InteractiveLibraryEdition becomes ILE, and any other value
 * becomes its enum name.
 */
using Imagine.Interface.Enum;

namespace Imagine.Framework.ServerCommunication
{
	public static class CloudCommunicationExtensions
	{
		public static string ToCloudProduct(this Product product)
		{
			switch (product)
			{
				case Product.InteractiveLibraryEdition: 
					return "ILE";
			}
			return product.ToString();
		}
	}
}
