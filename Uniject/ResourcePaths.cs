namespace Uniject
{
    /// <summary>
    /// These values are looked up by name at runtime, so renaming an asset or shader means changing
    /// the matching string here.
    /// </summary>
    public class ResourcePaths
    {
        public ResourcePaths()
        {
        }

        public const string TransparentSpriteMaterialPath = "Materials/TransparentSpriteMaterial";
        public const string TransparentSpriteShaderPath = "Custom/TransparentSprite";
        public const string TransparentGrayscaleSpriteShaderPath = "Custom/GrayscaleSprite";
        public const string TransparentGlowSpriteShaderPath = "Custom/GlowSprite";
        public const string TransparentColorFillSpriteShaderPath = "Custom/ColorFillSprite";
        public const string TransparentBrightnessContrastSpriteShaderPath = "Custom/BrightnessContrastSprite";
        public const string PageSpriteShaderPath = "Custom/PageSprite";
        public const string TransparentBlurSpriteShaderPath = "Custom/BlurSprite";
        public const string TransparentHueSaturationValueShaderPath = "Custom/HSVSprite";
        public const string ColorReplacementShaderPath = "Custom/ColorReplacement";

        // These names coincide with the names of FontFamily
        // We are not allowed to use enums on startup or plugin loading because
        // the FontFamily type will not load properly.  If we ever use FontFamily
        // on startup or plugin loading this needs to change.
        public const string CenturyGothicBold = "Fonts/GOTHICB";
        /// <summary>
        /// Constants are compiled into the assemblies that use them, so a changed value needs those
        /// assemblies rebuilt.
        /// </summary>
        public const string CenturyGothic = "Fonts/GOTHIC";
        public const string CenturyGothicItalic = "Fonts/GOTHICI";
        public const string CenturyGothicBoldAndItalic = "Fonts/GOTHICBI";
        public const string GeorgiaBold = "Fonts/georgiab";
        public const string Georgia = "Fonts/georgia";
        public const string GeorgiaItalic = "Fonts/georgiai";
        public const string GeorgiaBoldAndItalic = "Fonts/georgiaz";
        public const string Arial = "Fonts/Arial";
        public const string ArialBold = "Fonts/ArialBold";
        public const string ArialItalic = "Fonts/ArialItalic";
        public const string KGPrimaryPenmanship = "Fonts/KGPrimaryPenmanship";

        /// <summary>
        /// Plain names with no folder, unlike the font and material paths above.
        /// </summary>
        public const string GuiSkin = "ILGUISkin";

        public const string TextAreaGuiSkin = "TextAreaGUISkin";

        public const string DoNotDestroyTexture = "DoNotDestroyTexture";
    }
}
