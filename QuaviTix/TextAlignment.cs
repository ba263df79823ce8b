/*
 * Lists horizontal text alignments; Left is zero and so is the default.
 */
namespace QuaviTix
{
    public enum TextAlignment
    {
        Left,      
        Center,    
        Right,     
        Justified,
    }
}
