using UnityEngine;

    /// <summary>
    /// Names the two colors of a tween.
    /// </summary>
    public enum TwoToneColorType { Color1, Color2 }
