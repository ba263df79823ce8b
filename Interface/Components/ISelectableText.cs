/*
 * Text component whose words or phrases are registered as choices and can then be selected,
 * raising ChoicePressed. It inherits IDisposable and also declares Dispose itself. Choices are
 * named in three ways: by a string with an occurrence or instance number that defaults to 1, by a
 * WordOccurrence, or by an int choice number. MaxChoices, Toggle and HighlightChoiceWhenSelected
 * are settable selection options.
 */
using System.Collections.Generic;
using System;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Interface.Components
{
    public interface ISelectableText : IDisposable
    {
        event EventHandler<ChoicePressEventArgs> ChoicePressed;
        double Height { get; set; }
        bool HighlightChoiceWhenSelected { get; set; }
        Color HighlightColor { get; set; }
        bool IsEnabled { get; }
        Point Location { get; set; }
        ILogger Logger { get; set; }
        int MaxChoices { get; set; }
        int NumChoices { get; }
        int NumSelectedChoices { get; }
        Color TextColor { get; set; }
        IText TextObject { get; }
        bool Toggle { get; set; }
        bool Visible { get; set; }
        double Width { get; set; }
        double X { get; set; }
        double Y { get; set; }
        int ZIndex { get; set; }
        void AddAllWordsAsChoices();
        /// <summary>
        /// By default this takes the first instance, matches the whole instance and compares
        /// case-sensitively, since ignoreCase is false.
        /// </summary>
        void AddChoice(string choice, int instance = 1, bool wholeInstance = true, bool ignoreCase = false);
        void ChangeChoicePressedEventType(PressType pressType);
        void ChangeParentTo(ISprite parentSprite, bool forceImmediateSpriteReorder = false);
        void ClearSelections();
        void Disable();
        void Dispose();
        void Enable();
        IEnumerable<string> GetChoices();
        IEnumerable<WordOccurrence> GetChoicesWithOccurrences();
        IEnumerable<string> GetSelectedChoices();
        IEnumerable<WordOccurrence> GetSelectedChoicesWithOccurrences();
        void HighlightChoice(string word, int occurrence = 1);
        void RemoveAllChoices();
        void RemoveChoice(string choice, int instance = 1);
        /// <summary>
        /// All three SelectChoice overloads return bool, whether the choice is given by
        /// WordOccurrence, by number or by word and occurrence.
        /// </summary>
        bool SelectChoice(WordOccurrence wordOccurrence);
        bool SelectChoice(int choiceNum);
        bool SelectChoice(string word, int occurrence = 1);
        void UnHighlightChoice(string word, int occurrence = 1);
    }
}
