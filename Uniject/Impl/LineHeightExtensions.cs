/*
 * Extension form of the call: the measured height is the receiver, and the remaining arguments
 * reach TextMeshSizer unchanged and in the same order.
 */
using Imagine.Interface.Framework;

namespace Uniject.Impl
{
    /// <summary>
    /// TextMeshSizer.FixLineHeight called on a measured height.
    /// </summary>
    public static class LineHeightExtensions
    {
        public static double FixLineHeight(this float lineHeight, int fontSize, int fontRatio, double lineSpacing, IApplication application)
        {
            return TextMeshSizer.FixLineHeight(lineHeight, fontSize, fontRatio, lineSpacing, application);
        }
    }
}
