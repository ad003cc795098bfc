/*
 * Generic image contract over a type T. It converts between MediaItem and T, scales with a default
 * width of 640 and height of 0, and crops, rounds into a circle or grays out. Every operation
 * except RotateImage accepts either input form.
 */
using Bellalix.Models.Server.Channels;

namespace Bellalix.Services.MediaServices
{
    public interface IImageEditor<T>
    {
        T Create(MediaItem mediaItem);
        MediaItem Create(T image, bool createPng = false);

        T Scale(MediaItem mediaItem, double width = 640d, double height = 0d);

        T Scale(T image, double width = 640d, double height = 0d);

        T CreateCircleImage(MediaItem mediaItem);

        T CreateCircleImage(T originalImage);

        T CropImage(MediaItem image);

        T CropImage(T image);

        T CreateGrayScaleImage(T originalImage);

        T CreateGrayScaleImage(MediaItem mediaItem);

        T RotateImage(T image);
    }
}
