/*
 * Wraps Android bitmap work behind IImageEditor. The MediaItem overloads of Scale, CropImage,
 * CreateCircleImage and CreateGrayScaleImage decode through Create and then call their Bitmap
 * counterparts. The pixel effects share MapPixels, which returns a new ARGB_8888 bitmap and leaves
 * the source untouched.
 */
using System;
using System.IO;
using Android.Graphics;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Services.MediaServices;

namespace Bellalix.Services.Droid.MediaServices
{
    /// <summary>
    /// Image operations on Android bitmaps: decode and encode media items, scale, crop to a square,
    /// cut a circle, turn grey and rotate.
    /// </summary>
    public class ImageEditor : IImageEditor<Bitmap>
    {
        private const int JpegQuality = 90;

        public Bitmap Create(MediaItem mediaItem)
        {
            // In-memory bytes take precedence over LocalPath. Both decoders return null for
            // undecodable data rather than throwing.
            if (mediaItem.File != null)
            {
                return BitmapFactory.DecodeByteArray(mediaItem.File, 0, mediaItem.File.Length);
            }
            return BitmapFactory.DecodeFile(mediaItem.LocalPath);
        }

        public MediaItem Create(Bitmap image, bool createPng = false)
        {
            using (var stream = new MemoryStream())
            {
                // Quality 90 applies to JPEG; Android ignores it for the lossless PNG format.
                image.Compress(createPng ? Bitmap.CompressFormat.Png : Bitmap.CompressFormat.Jpeg, JpegQuality, stream);
                return new MediaItem
                {
                    File = stream.ToArray(),
                    FileExtension = createPng ? ".png" : ".jpg",
                    Type = MediaType.Image
                };
            }
        }

        public Bitmap Scale(MediaItem mediaItem, double width = 640d, double height = 0d)
        {
            return Scale(Create(mediaItem), width, height);
        }

        /// <summary>
        /// Scales to the width; a height of 0 keeps the proportions.
        /// </summary>
        public Bitmap Scale(Bitmap image, double width = 640d, double height = 0d)
        {
            // Example: a 1280x720 image scaled to width 640 gets height 720*640/1280 = 360. Sizes
            // are truncated to whole pixels and never go below 1.
            if (height <= 0d)
            {
                height = image.Height * width / image.Width;
            }
            return Bitmap.CreateScaledBitmap(image, Math.Max(1, (int)width), Math.Max(1, (int)height), true);
        }

        public Bitmap CreateCircleImage(MediaItem mediaItem)
        {
            return CreateCircleImage(Create(mediaItem));
        }

        public Bitmap CreateCircleImage(Bitmap originalImage)
        {
            var square = CropImage(originalImage);
            // A pixel survives when its centre lies inside the circle. In a 100-pixel square the
            // radius is 50, and the corner pixel's centre is 49.5 off on each axis: 4900.5 > 2500,
            // so it becomes 0, fully transparent.
            var radius = square.Width / 2d;
            return MapPixels(square, (pixel, x, y) =>
            {
                var dx = x + 0.5d - radius;
                var dy = y + 0.5d - radius;
                return dx * dx + dy * dy <= radius * radius ? pixel : 0;
            });
        }

        public Bitmap CropImage(MediaItem image)
        {
            return CropImage(Create(image));
        }

        /// <summary>
        /// Crops the centred square.
        /// </summary>
        public Bitmap CropImage(Bitmap image)
        {
            // Example: an 800x600 image gives a 600-pixel square starting at x 100, y 0.
            var size = Math.Min(image.Width, image.Height);
            return Bitmap.CreateBitmap(image, (image.Width - size) / 2, (image.Height - size) / 2, size, size);
        }

        public Bitmap CreateGrayScaleImage(Bitmap originalImage)
        {
            return MapPixels(originalImage, (pixel, x, y) =>
            {
                // A weighted sum of red, green and blue, with alpha kept. Opaque pure red gives
                // 0.299*255 = 76, so the pixel becomes 0xFF4C4C4C.
                var luminance = (int)(0.299d * ((pixel >> 16) & 0xff) + 0.587d * ((pixel >> 8) & 0xff) + 0.114d * (pixel & 0xff));
                return (pixel & unchecked((int)0xff000000)) | (luminance << 16) | (luminance << 8) | luminance;
            });
        }

        public Bitmap CreateGrayScaleImage(MediaItem mediaItem)
        {
            return CreateGrayScaleImage(Create(mediaItem));
        }

        /// <summary>
        /// Turns the image a quarter clockwise (camera frames arrive sideways).
        /// </summary>
        public Bitmap RotateImage(Bitmap image)
        {
            var matrix = new Matrix();
            // Positive degrees turn clockwise on Android's y-down canvas, so width and height swap
            // in the result.
            matrix.PostRotate(90);
            return Bitmap.CreateBitmap(image, 0, 0, image.Width, image.Height, matrix, true);
        }

        private static Bitmap MapPixels(Bitmap image, Func<int, int, int, int> map)
        {
            int width = image.Width, height = image.Height;
            var pixels = new int[width * height];
            image.GetPixels(pixels, 0, width, 0, 0, width, height);
            for (var i = 0; i < pixels.Length; i++)
            {
                // Pixels are row-major, so index i sits at x = i % width and y = i / width.
                pixels[i] = map(pixels[i], i % width, i / width);
            }
            var result = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            result.SetPixels(pixels, 0, width, 0, 0, width, height);
            return result;
        }
    }
}
