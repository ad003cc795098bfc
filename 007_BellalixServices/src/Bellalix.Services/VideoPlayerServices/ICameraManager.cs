/*
 * Camera contract: setup on a T2 view at a T position, start, stop and a running check, photo
 * capture, recording, camera and flash toggles, and events for a stored MediaItem or an error.
 */
using Bellalix.Models.Server.Channels;
using System;
using System.Threading.Tasks;

namespace Bellalix.Services.VideoPlayerServices
{
    public interface ICameraManager<T, T2>
    {
        event EventHandler<MediaItem> OnMediaStored;

        event EventHandler OnError;
        Task SetUpCamera(T2 view, T CameraPosition);

        void StartCamera();

        void StopCamera();

        bool IsRunning();

        Task CapturePhoto();

        void StartRecording();

        void StopRecording();

        void ToggleFrontBackCamera();

        void ToggleFlash();
    }
}
