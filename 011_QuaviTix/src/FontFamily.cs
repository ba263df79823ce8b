namespace QuaviTix
{
    /// <summary>
    /// Integers follow declaration order, so append new fonts at the end.
    /// </summary>
    public enum FontFamily
    {
        CenturyGothicBold,
        CenturyGothic,
        CenturyGothicItalic,
        CenturyGothicBoldAndItalic,
        GeorgiaBold,
        Georgia,
        GeorgiaItalic,
        GeorgiaBoldAndItalic,
        Arial,
        ArialBold,
        ArialItalic,
        KGPrimaryPenmanship,
        AR_Delaney,
        Andes,
        Andika,
        AppleSDGothicNeoICF,
        ArialBlackGlyph,
        Default,
        FuturaLT,
        HellenicaRegular,
        HeySanzMediumV2,
        LatinNormal,
        LucidaSansRegular,
        Pala
    }
}
