/*
 * Holds four bananapult tutorial flags that load themselves from the student's data when the
 * object is built. Setting a flag only changes memory; SaveChanges or Clear writes the whole
 * object under one key.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Zenject;
using ILogger = Imagine.Interface.Framework.ILogger;

namespace Imagine.Mercury
{
    /// <summary>
    /// The bananapult tutorial steps the student has finished, kept in the student's data as the
    /// monkey's look is (MonkeyData): read when made, written by SaveChanges.
    /// </summary>
    public class TutorialStateData : ITutorialStateData
    {
        /// <summary>
        /// The enum member's name is both the storage key and the filter for answers in
        /// DataReceived.
        /// </summary>
        private static readonly string Key = StudentDataKey.JungleHabitatTutorial.ToString();

        private readonly IStudentDataProvider _studentDataProvider;
        private readonly ILogger _logger;

        /// <summary>
        /// The saved value is read back into an instance made with this constructor.
        /// </summary>
        public TutorialStateData()
        {
        }

        /// <summary>
        /// Zenject builds the object through this constructor. The flags are read in the
        /// background, so reads made right after construction see false until the answer arrives.
        /// </summary>
        [Inject]
        public TutorialStateData(IStudentDataProvider studentDataProvider, ILogger logger)
        {
            _studentDataProvider = studentDataProvider;
            _logger = logger;

            // The handler is never unsubscribed, so every later successful read of this key copies
            // the saved values in again.
            _studentDataProvider.OnGetValueCompleted += DataReceived;
            _studentDataProvider.GetValueAsync(Key);
        }

        public bool BananapultTutorialStoreFinished { get; set; }
        public bool BananapultTutorialBuyBananasFinished { get; set; }
        public bool BananapultTutorialPlacementFinished { get; set; }
        public bool BananapultTutorialFiringFinished { get; set; }

        public void Clear()
        {
            BananapultTutorialStoreFinished = false;
            BananapultTutorialBuyBananasFinished = false;
            BananapultTutorialPlacementFinished = false;
            BananapultTutorialFiringFinished = false;
            // Unlike the property setters, Clear stores its change at once.
            SaveChanges();
        }

        public void Debug()
        {
            _logger.Debug(string.Format("Bananapult tutorial: store {0}, buy bananas {1}, placement {2}, firing {3}",
                BananapultTutorialStoreFinished, BananapultTutorialBuyBananasFinished,
                BananapultTutorialPlacementFinished, BananapultTutorialFiringFinished));
        }

        public void SaveChanges()
        {
            // Stores this instance itself. The write is not awaited, and a failure is not reported
            // here.
            _studentDataProvider.SetValueAsync(Key, this);
        }

        private void DataReceived(object sender, StudentDataProviderEventArgs e)
        {
            // A failed read leaves the flags as they are.
            if (e.Key != Key || !e.Success)
                return;

            TutorialStateData saved = e.GetValue<TutorialStateData>();
            // Nothing saved yet leaves every step unfinished.
            if (saved != null)
            {
                // The saved values are copied into this instance rather than replacing it, so code
                // already holding this object sees them.
                BananapultTutorialStoreFinished = saved.BananapultTutorialStoreFinished;
                BananapultTutorialBuyBananasFinished = saved.BananapultTutorialBuyBananasFinished;
                BananapultTutorialPlacementFinished = saved.BananapultTutorialPlacementFinished;
                BananapultTutorialFiringFinished = saved.BananapultTutorialFiringFinished;
            }
        }
    }
}
