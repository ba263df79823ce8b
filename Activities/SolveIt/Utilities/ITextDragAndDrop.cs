/*
 * Contract for a SolveIt text area whose sentences can be clicked and dropped onto two areas. It
 * raises events for each drop area, for a selected sentence, for a removed popup and for a
 * finished animation. Create supplies the art, media names, animation lists, passage, highlight
 * color and font. The Enable and Disable pairs toggle text clicking and each drop area
 * independently.
 */
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface.Sprites;
using Color = QuaviTix.Color;

namespace Imagine.Activities.SolveIt.Utilities {
    public interface ITextDragAndDrop {
        event DropOnArea DropOnAreaOne;
        event DropOnArea DropOnAreaTwo;
        event SentenceSelected SelectSentence;
        event PopupRemoved PopupRemoved;
        event AnimationFinished OnAnimationFinished;

        void Create(ISprite textAreaBackground, ISprite areaOneBackgournd, ISprite areaTwoBackground, ISprite arrowArt,
                    ISprite _listenButton, string popupMediaName, string exitMediaName, List<string> areaOneAnimationNames,
                    List<string> areaTwoAnimationNames, ProblemSolutionData.Passage passage, Color highlightColor, QuaviTix.FontFamily defaultFont);
        void EnableClickOnText();
        void EnableDropAreaOne();
        void EnableDropAreaTwo();
        void DisableClickOnText();
        void DisableDropAreaOne();
        void DisableDropAreaTwo();
        void PopupPlaced();
        void RemovePopup();
    }
}
