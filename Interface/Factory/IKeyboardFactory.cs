/*
 * Builds a keyboard sprite from a media set and named graphics for the background and for keys in
 * normal, highlight and depressed states, under an optional parent.
 */
using System;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Factory
{
    public interface IKeyboardFactory
    {
        IKeyboardSprite Create(IMediaSet mediaset, String background, String keyButtonNormal, String keyButtonHighlight, String keyButtonDepressed, ISprite parent = null, bool readable = false);
        /// <summary>
        /// Like the shorter overload, but also takes spacebar graphics for the same three states.
        /// </summary>
        IKeyboardSprite Create(IMediaSet mediaset, string background, string keyButtonNormal, string keyButtonHighlight, string keyButtonDepressed, string spacebarNormal, string spacebarHighlight, string spacebarDepressed, ISprite parent = null, bool readable = false);
    }
}
