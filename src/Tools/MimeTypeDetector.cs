/*
 * Identifies an image format by matching the first bytes of a file against a fixed signature
 * table, and maps an extension through the same table. Each call returns a new {extension, MIME
 * type} array, or a copy of UNKNOWN when nothing matches.
 */
using System;
using System.IO;
using System.Linq;

namespace FimFictionConverter.Tools {
    /// <summary>
    /// Detects an image's type from its first bytes. Results are {extension, MIME type}.
    /// </summary>
    public static class MimeTypeDetector {

        /// <summary>
        /// Only handed out as clones, so a caller that changes a result cannot alter later ones.
        /// </summary>
        private static readonly String[] UNKNOWN = { "dat", "application/octet-stream" };

        // Signature, extension, MIME type.
        private static readonly Object[][] SIGNATURES = {
            new Object[] { new byte[] { 0xFF, 0xD8, 0xFF }, "jpg", "image/jpeg" },
            new Object[] { new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, "png", "image/png" },
            new Object[] { new byte[] { 0x47, 0x49, 0x46, 0x38 }, "gif", "image/gif" },
            new Object[] { new byte[] { 0x42, 0x4D }, "bmp", "image/bmp" }
        };

        /// <summary>
        /// Returns {"dat", "application/octet-stream"} when the type is not recognised.
        /// </summary>
        public static String[] GetMimeType(String path) {
            // Eight bytes covers the longest signature.
            byte[] header = new byte[8];
            int read;
            using (FileStream file = File.OpenRead(path))
                read = file.Read(header, 0, header.Length);
            foreach (Object[] signature in SIGNATURES) {
                byte[] magic = (byte[])signature[0];
                // A file shorter than a signature cannot match it; a 2-byte file can match only
                // the 2-byte one.
                if (read >= magic.Length && header.Take(magic.Length).SequenceEqual(magic))
                    return new String[] { (String)signature[1], (String)signature[2] };
            }
            return (String[])UNKNOWN.Clone();
        }

        public static String[] GetMimeTypeFromExtension(String ext) {
            foreach (Object[] signature in SIGNATURES) {
                // Exact match only, so "jpeg" or ".png" give UNKNOWN.
                if (((String)signature[1]).Equals(ext, StringComparison.OrdinalIgnoreCase))
                    return new String[] { (String)signature[1], (String)signature[2] };
            }
            return (String[])UNKNOWN.Clone();
        }
    }
}
