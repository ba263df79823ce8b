namespace Imagine.Business.Model
{

    /// <summary>
    /// Data formats that are supported for Import/Export.
    /// </summary>
    public enum ImportExportFormat
    {
        /// <summary>
        /// MS Excel
        /// </summary>
        Excel,
        /// <summary>
        /// Compressed zip format.
        /// </summary>
        ZIP,
        /// <summary>
        /// SIF format (School Interoperability Framework).
        /// </summary>
        SIF,
    }
}
