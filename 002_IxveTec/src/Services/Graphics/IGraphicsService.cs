/*
 * Image helpers over raw bytes that make thumbnails, check thumbnail validity and measure size as
 * System.Drawing.Size.
 */
using System.Drawing;

namespace IxveTec.Services.Graphics
{
    public interface IGraphicsService
    {
        byte[] MakeImageThumbnail(byte[] sourceImageBytes);
        bool IsImageThumbnailValid(byte[] sourceImageBytes);
        Size GetImageSize(byte[] sourceImageBytes);
    }
}
