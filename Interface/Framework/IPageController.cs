/*
 * Extends the image controller with a nullable front state and a page-curl amount.
 */
namespace Imagine.Interface.Framework
{
    public interface IPageController : IImageController
    {
        bool? IsInFront { get; set; }
        void SetCurlAmount(float t);
    }
}
