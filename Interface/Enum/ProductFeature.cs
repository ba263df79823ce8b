using System;

namespace Imagine.Interface.Enum
{
    public enum ProductFeature
    {
        MathProduct,
        ProductA,
    }
}
