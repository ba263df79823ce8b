using System;
using System.IO;

namespace QuaviTix {
    // Besides the archive formats, the members name the media file types that IML lookup files
    // list (stored there as one byte): file extensions, and the kinds the media sets sort by.
    // Other spellings of the same extension are aliases.
    public enum CompressionType {
        Gzip, Lzma,
        PNG, JPG, SIL, TAR, PDF, ZIP, Other,
        OGG, OGV, SAB, MAB, NAB,
        MP3, MP4, WAB, IAB, AAB,
        AudioPCM, VideoVP8, VideoH264,
        AssetBundleBrotli, AssetBundleBrotliAndroid, AssetBundleBrotliIos, AssetBundleBrotliOsx,
        Map2dBundle, Map2dBundleAndroid,
        zip = ZIP, Zip = ZIP, Ogg = OGG, Mp3 = MP3, mp3 = MP3, mp4 = MP4,
        // The media-set kinds IMLFile sorts by are the same bytes as the file types IMLFileReader
        // keeps (PNG, JPG, SIL). Which alias Enum.GetName (so FileExtension) gives for a shared
        // value depends on declaration order; in this order PNG and SIL read back as "PNG" and "SIL".
        Animation = SIL, ImageJpeg = JPG, ImagePng = PNG
    }

    //class that adds the FileExtension() method to CompressionType enums
    //for example: CompressionType.Gzip.FileExtension() == ".gzip"
    public static class CompressionTypeExtensions {
        /// <summary>
        /// The extension is the lower-cased member name, so a new member gets its extension from
        /// its name, e.g. Lzma gives ".lzma".
        /// </summary>
        public static string FileExtension(this CompressionType type) {
            return "." + Enum.GetName(typeof(CompressionType), type).ToLower();
        }
    }

    public static class CompressionTypeUtil {
        public static CompressionType? GetCompressionType(string path) {
            //extract extension string from path
            string extension = Path.GetExtension(path);
            // Path.GetExtension gives empty for no extension and null for a null path. Both mean
            // no compression type.
            if(string.IsNullOrEmpty(extension)) {
                return null;
            }
            //remove the '.' if it's extracted from the given path
            if(extension.StartsWith(".")) {
                extension = extension.Substring(1);
            }
            //parse compression type enum from extension string
            try {
                // Case-insensitive, so ".GZIP" maps to Gzip. Unknown names throw, and that is
                // mapped to null.
                CompressionType type = (CompressionType)Enum.Parse(typeof(CompressionType), extension, true);
                // Only a member's name (any alias: GetName gives one of them) is a type; a number
                // parses too and is not.
                return Array.Exists(Enum.GetNames(typeof(CompressionType)), name => string.Equals(name, extension, StringComparison.OrdinalIgnoreCase))
                    ? type : (CompressionType?)null;
            }
            catch(Exception) {
                return null;
            }
        }
    }
}
