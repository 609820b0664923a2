using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace FimFictionConverter.Tools
{
    ///<summary>Utility class containing various graphic conversion tools.</summary>
    static public class GraphicsUtils
    {
        /// <summary>
        /// Loads an image into memory, without locking the file.
        /// </summary>
        /// <param name="path">Path to load from.</param>
        /// <returns>The loaded copy or the image, or null if no image was loaded.</returns>
        static public Bitmap LoadImageSafe(String path)
        {
            // Note that this is necessary. Right after exiting the using, the original bitmap is disposed, and
            // using the copying constructor won't work on a disposed bitmap.
            using (Bitmap orig = new Bitmap(path, false))
                return CloneImage(orig);
        }

        /// <summary>
        /// Clones an image.
        /// </summary>
        /// <param name="sourceImage">Image to clone.</param>
        /// <returns>The image clone.</returns>
        static public Bitmap CloneImage(Bitmap sourceImage)
        {
            // Copies the raw pixel data, so the clone has no link to the source file or stream.
            Bitmap clonedImage = new Bitmap(sourceImage.Width, sourceImage.Height, sourceImage.PixelFormat);
            BitmapData sourceData = sourceImage.LockBits(new Rectangle(0, 0, sourceImage.Width, sourceImage.Height), ImageLockMode.ReadOnly, sourceImage.PixelFormat);
            BitmapData clonedData = clonedImage.LockBits(new Rectangle(0, 0, sourceImage.Width, sourceImage.Height), ImageLockMode.WriteOnly, clonedImage.PixelFormat);
            // Assumes both locks use the same stride, which holds because size and pixel format
            // are equal. A negative stride from a bottom-up image would make the length negative
            // and nothing would be copied.
            CopyMemory(clonedData.Scan0, sourceData.Scan0, sourceData.Stride * sourceData.Height);
            sourceImage.UnlockBits(sourceData);
            clonedImage.UnlockBits(clonedData);
            // Indexed formats get the source's palette, since a new bitmap has the default one.
            if ((sourceImage.PixelFormat & PixelFormat.Indexed) != 0)
                clonedImage.Palette = sourceImage.Palette;
            return clonedImage;
        }

        static public void CopyMemory(IntPtr target, IntPtr source, Int32 length)
        {
            IntPtr ptrSource = source;
            IntPtr ptrTarget = target;
            // Copies through a managed 1 KB buffer in chunks; Marshal.Copy has no
            // pointer-to-pointer overload.
            Int32 tempLen = 1024;
            Byte[] buffer = new Byte[tempLen];
            while (length > tempLen)
            {
                Marshal.Copy(ptrSource, buffer, 0, tempLen);
                Marshal.Copy(buffer, 0, ptrTarget, tempLen);
                length -= tempLen;
                ptrSource = new IntPtr(ptrSource.ToInt64() + tempLen);
                ptrTarget = new IntPtr(ptrTarget.ToInt64() + tempLen);
            }
            // Copies the last chunk of at most 1024 bytes. A length of zero or less copies
            // nothing.
            if (length > 0)
            {
                Marshal.Copy(ptrSource, buffer, 0, length);
                Marshal.Copy(buffer, 0, ptrTarget, length);
            }
        }

        /// <summary>
        /// Re-saves an image in a transparency-safe way.
        /// </summary>
        /// <param name="loadPath">Path to load from.</param>
        /// <param name="savePath">Path to save to.</param>
        static public void ReSaveImage(String loadPath, String savePath)
        {
            // With no colour, the image is saved as it is, and JPEG targets get quality 100.
            ReSaveImage(loadPath, savePath, null, 100);
        }

        /// <summary>
        /// Re-saves an image with in the specified color as transparent color.
        /// </summary>
        /// <param name="loadPath">Path to load from.</param>
        /// <param name="savePath">Path to save to.</param>
        /// <param name="bgRed">Value for the red component of the color.</param>
        /// <param name="bgGreen">Value for the green component of the color.</param>
        /// <param name="bgBlue">Value for the blue component of the color.</param>
        /// <param name="jpegSaveQuality">Compression quality to use when saving as JPEG. This value must range between 0 and 100. Use
        /// 100 for no compression and therefore largest files. Use 0 for greatest compression and least smallest files. If the target
        /// file ends in any other extension, this value is ignored.</param>
        static public void ReSaveImage(String loadPath, String savePath, Byte bgRed, Byte bgGreen, Byte bgBlue, int jpegSaveQuality)
        {
            Color baseColor = Color.FromArgb(255, bgRed, bgGreen, bgBlue);
            ReSaveImage(loadPath, savePath, baseColor, jpegSaveQuality);
        }

        /// <summary>
        /// Re-saves an image with in the specified color as transparent color.
        /// </summary>
        /// <param name="loadPath">Path to load from.</param>
        /// <param name="savePath">Path to save to.</param>
        /// <param name="color">Color that will be replaced with transparency, or null for no color replacement.</param>
        /// <param name="jpegSaveQuality">Compression quality to use when saving as JPEG. This value must range between 0 and 100. Use
        /// 100 for no compression and therefore largest files. Use 0 for greatest compression and least smallest files. If the target
        /// file ends in any other extension, this value is ignored.</param>
        static public void ReSaveImage(String loadPath, String savePath, Color? color, int jpegSaveQuality)
        {
            // The file stays locked by Image.FromFile until this using block ends, so savePath
            // must not be the same as loadPath.
            using (Bitmap bm = (Bitmap)Image.FromFile(loadPath))
            {
                // Transparent areas are flattened onto the solid colour. The colour is used as a
                // background, not replaced by transparency.
                if (color.HasValue)
                {
                    using (Bitmap colorImage = new Bitmap(bm.Width, bm.Height, PixelFormat.Format32bppPArgb))
                    {
                        using (Graphics g = Graphics.FromImage(colorImage))
                        {
                            Int32 w = bm.Width;
                            Int32 h = bm.Height;
                            g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
                            g.Clear(color.Value);
                            g.DrawImage(bm, new RectangleF(0, 0, w, h), new RectangleF(0, 0, w, h), GraphicsUnit.Pixel);
                            g.Save();
                            // Drawing onto a 24-bit bitmap drops the alpha channel, so formats
                            // without alpha like JPEG get the blended colours.
                            using (Bitmap newImage = new Bitmap(bm.Width, bm.Height, PixelFormat.Format24bppRgb))
                            {
                                using (Graphics g2 = Graphics.FromImage(newImage))
                                {
                                    g2.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
                                    g2.DrawImage(colorImage, new RectangleF(0, 0, w, h), new RectangleF(0, 0, w, h), GraphicsUnit.Pixel);
                                    g2.Save();
                                    SaveImage(newImage, savePath, jpegSaveQuality);
                                }
                            }
                        }
                    }
                }
                else
                {
                    SaveImage(bm, savePath);
                }
            }
        }

        /// <summary>
        /// Saves a <seealso cref="Bitmap"/> as an image with a compression of 100%.
        /// </summary>
        /// <param name="image">Image to save.</param>
        /// <param name="filename">Filename to save it under. If the extension does not match the image type, the type will be defaulted to PNG.</param>
        static public void SaveImage(Bitmap image, String filename)
        {
            SaveImage(image, filename, 100);
        }

        /// <summary>
        /// Saves a <seealso cref="Bitmap"/> as an image.
        /// </summary>
        /// <param name="image">Image to save.</param>
        /// <param name="filename">Filename to save it under. If the extension does not match the image type, the type will be defaulted to PNG.</param>
        /// <param name="jpegSaveQuality">Compression quality to use when saving as JPEG. This value must range between 0 and 100. Use
        /// 100 for no compression and therefore largest files. Use 0 for greatest compression and least smallest files. If the target
        /// file ends in any other extension, this value is ignored.</param>
        static public void SaveImage(Bitmap image, String filename, int jpegSaveQuality)
        {
            String extension = System.IO.Path.GetExtension(filename);
            ImageFormat format = ImageFormat.Png;
            if (".bmp".Equals(extension, StringComparison.InvariantCultureIgnoreCase))
                format = ImageFormat.Bmp;
            else if (".gif".Equals(extension, StringComparison.InvariantCultureIgnoreCase))
                format = ImageFormat.Gif;
            else if (".jpg".Equals(extension, StringComparison.InvariantCultureIgnoreCase) || ".jpeg".Equals(extension, StringComparison.InvariantCultureIgnoreCase))
                format = ImageFormat.Jpeg;
            else if (!".png".Equals(extension, StringComparison.InvariantCultureIgnoreCase))
                filename += ".png";
            if (format.Equals(ImageFormat.Jpeg))
            {
                ImageCodecInfo jpgEncoder = null;
                // Decoders are searched for the JPEG FormatID. If none matches, jpgEncoder stays
                // null when passed to Save.
                ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
                Guid targetGuid = ImageFormat.Jpeg.Guid;
                foreach (ImageCodecInfo codec in codecs)
                {
                    if (codec.FormatID == targetGuid)
                    {
                        jpgEncoder = codec;
                        break;
                    }
                }
                Encoder quality = Encoder.Quality;
                EncoderParameters parameters = new EncoderParameters(1);
                // The quality parameter must be a long; this value is passed on without range
                // checking.
                parameters.Param[0] = new EncoderParameter(quality, (long)jpegSaveQuality);
                image.Save(filename, jpgEncoder, parameters);
            }
            else
            {
                image.Save(filename, format);
            }
        }

        /// <summary>
        /// Checks whether the given image has any non-255 alpha values. (PNG, GIF)
        /// </summary>
        /// <param name="imagePath">Full path of the image to check.</param>
        /// <returns>true if a transparent or semi-transparent pixel is found.</returns>
        static public bool HasTransparency(String imagePath)
        {
            using (Bitmap image = new Bitmap(imagePath, false))
                return HasTransparency(image);
        }

        /// <summary>
        /// Checks whether the given bitmap image has any non-255 alpha values. (PNG, GIF)
        /// </summary>
        /// <param name="bitmap">Bitmap to check.</param>
        /// <returns>true if a transparent or semi-transparent pixel is found.</returns>
        static public bool HasTransparency(Bitmap bitmap)
        {
            // If alpha not possible, never transparent
            if ((bitmap.Flags & (Int32)ImageFlags.HasAlpha) == 0)
                return false;
            // Indexed images are checked against their palette, because pixel bytes there are
            // palette indices, not alpha values.
            if (bitmap.PixelFormat == PixelFormat.Format8bppIndexed || bitmap.PixelFormat == PixelFormat.Format4bppIndexed)
            {
                ColorPalette pal = bitmap.Palette;
                if ((bitmap.Palette.Flags & (Int32)PaletteFlags.HasAlpha) == 0)
                    return false;
                // Mark the transparent color entries, if existing, by palette index.
                Boolean[] transCols = new Boolean[256];
                Boolean hasTransCol = false;
                Int32 i;
                Color color;
                for (i = 0; i < pal.Entries.Length; i++)
                {
                    color = pal.Entries[i];
                    if (color.A != 255)
                        transCols[i] = hasTransCol = true;
                }
                if (!hasTransCol)
                    return false;
                Int32 bpp = Image.GetPixelFormatSize(bitmap.PixelFormat);
                BitmapData bmd = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);

                Int32 bmStride = bmd.Stride;
                Byte[] data = new Byte[bitmap.Height * bmStride];
                Marshal.Copy(bmd.Scan0, data, 0, data.Length);
                bitmap.UnlockBits(bmd);
                // No support for > 8 bit images for now.
                if (bpp == 8)
                {
                    Int32 imageWidth = bitmap.Width - 1;
                    // Scans the whole buffer row by row. Bytes at a row position past the width
                    // are stride padding and are skipped.
                    for (Int32 l = 0; l < data.Length; l++)
                    {
                        // widths are padded to 4, so Stride will be > width when padding is added.
                        Int32 xx = l % bmStride;
                        if (xx > imageWidth)
                            continue;
                        Byte ct = data[l];
                        if (transCols[ct])
                            return true;
                    }
                }
                else if (bpp == 4)
                {
                    // Two pixels per byte. For an odd width, the last byte holds one real pixel,
                    // in its high nibble.
                    Int32 imageWidth = bitmap.Width / 2;
                    Boolean oddWidth = ((bitmap.Width % 2) != 0);
                    if (!oddWidth)
                        imageWidth--;
                    for (Int32 l = 0; l < data.Length; l++)
                    {
                        // widths are padded to 4, so Stride will be > width when padding is added.
                        Int32 xx = l % bmStride;
                        if (xx > imageWidth)
                            continue;
                        Byte ct = data[l];
                        // check first halfbyte
                        if (transCols[(ct & 240) >> 4])
                            return true;
                        // skip the padding last halfbyte of odd widths
                        if ((oddWidth && xx == imageWidth))
                            continue;
                        if (transCols[ct & 15])
                            return true;
                    }
                }
                return false;
            }
            // Checks every fourth byte, which is the alpha byte of each pixel in BGRA memory
            // order.
            if (bitmap.PixelFormat == PixelFormat.Format32bppArgb || bitmap.PixelFormat == PixelFormat.Format32bppPArgb)
            {
                BitmapData bmp = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
                Byte[] data = new Byte[bitmap.Height * bmp.Stride];
                Marshal.Copy(bmp.Scan0, data, 0, data.Length);
                bitmap.UnlockBits(bmp);
                for (Int32 l = 3; l < data.Length; l += 4)
                {
                    if (data[l] != 255)
                        return true;
                }
                return false;
            }
            // Other formats are read with GetPixel, which is slow but works for any format.
            for (Int32 ix = 0; ix < bitmap.Width; ix++)
            {
                for (Int32 iy = 0; iy < bitmap.Height; iy++)
                {
                    if (bitmap.GetPixel(ix, iy).A != 255)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the CSS/SVG string for a color.
        /// </summary>
        /// <param name="color">The color</param>
        /// <returns>The color as hex string. Alpha always returns as 255.</returns>
        static public String GetColorHexString(Color color)
        {
            // Alpha is dropped, so the result is always six hex digits.
            return string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }

        /// <summary>
        /// Returns the color from the CSS/SVG color format string. Currently this only supports parsing of colors in the #FFFFFF format.
        /// HTML-defines colors are in the FromName method.
        /// </summary>
        /// <param name="colorName">The color</param>
        /// <returns>The parsed <seealso cref="Color"/> object.</returns>
        static public Color GetColorFromHexString(String colorName)
        {
            if (String.IsNullOrEmpty(colorName) || !colorName.StartsWith("#"))
                return Color.Empty;
            // Hex digits match in either case, so "#ff0000" and "#FF0000" give the same colour.
            String HexPattern = "^#([0-9A-Fa-f]{2})([0-9A-Fa-f]{2})([0-9A-Fa-f]{2})$";
            Regex col = new Regex(HexPattern);
            Match colorMatch = col.Match(colorName);
            if (colorMatch.Success)
            {
                Byte r = Convert.ToByte(colorMatch.Groups[1].Value, 16);
                Byte g = Convert.ToByte(colorMatch.Groups[2].Value, 16);
                Byte b = Convert.ToByte(colorMatch.Groups[3].Value, 16);
                return Color.FromArgb(0xFF, r, g, b);
            }
            return Color.Empty;
        }

        /// <summary>
        /// Returns the named colours minus those whose names match SystemColors properties,
        /// ignoring case, so window theme colours are left out.
        /// </summary>
        static public KnownColor[] GetColorsList()
        {
            List<String> systemColorNames = new List<string>();
            MemberInfo[] members = typeof(SystemColors).GetProperties();
            foreach (MemberInfo member in members)
            {
                if (((PropertyInfo)member).PropertyType.FullName == typeof(Color).FullName)
                    systemColorNames.Add(member.Name);
            }
            // Get all colour names that are not defined as system colours
            List<KnownColor> knownColors = new List<KnownColor>();
            foreach (KnownColor color in Enum.GetValues(typeof(KnownColor)))
            {
                if (!systemColorNames.Contains(color.ToString(), StringComparer.OrdinalIgnoreCase))
                    knownColors.Add(color);
            }
            return knownColors.ToArray();
        }
    }
}
