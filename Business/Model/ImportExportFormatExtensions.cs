/*
 * Maps each import/export format to its file extension and MIME type. Only Excel and ZIP are
 * known, and both methods throw InvalidOperationException for any other value.
 */
using System;

namespace Imagine.Business.Model
{
    public static class ImportExportFormatExtensions
    {
        public static string ToExtension(this ImportExportFormat format)
        {
            switch (format)
            {
                // Excel maps to the binary .xls extension, matching the application/vnd.ms-excel
                // type below.
                case ImportExportFormat.Excel:
                    return ".xls";
                case ImportExportFormat.ZIP:
                    return ".zip";
                default:
                    throw new InvalidOperationException();
            }
        }

        public static string ToMimeType(this ImportExportFormat format)
        {
            switch (format)
            {
                case ImportExportFormat.Excel:
                    return "application/vnd.ms-excel";
                case ImportExportFormat.ZIP:
                    return "application/zip";
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
