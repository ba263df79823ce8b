/*
 * Four settable completion flags for the bananapult tutorial stages (store, buying bananas,
 * placement, firing), plus Clear and Debug.
 */
namespace Imagine.Mercury
{
    public interface ITutorialStateData
    {
        bool BananapultTutorialStoreFinished {get; set;}
        bool BananapultTutorialBuyBananasFinished {get; set;}
        bool BananapultTutorialPlacementFinished {get; set;}
        bool BananapultTutorialFiringFinished {get; set;}

        void Clear();
        void Debug();
        /// <summary>
        /// Saving is a separate call from setting any flag above.
        /// </summary>
        void SaveChanges();
    }
}
