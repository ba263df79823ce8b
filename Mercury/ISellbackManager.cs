namespace Imagine.Mercury
{
    public interface ISellbackManager
    {
        /// <summary>
        /// The rate is a float while SellbackValue returns an int.
        /// </summary>
        float SellbackRate { get; }

        ISellable SelectedItem { get; }

        void Sell();

        int SellbackValue();

        /// <summary>
        /// Raised when SellbackValue may have changed, e.g. a different item was selected.
        /// </summary>
        event System.Action SellbackValueChanged;
    }
}
