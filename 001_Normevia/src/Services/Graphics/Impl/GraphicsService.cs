/*
 * Answers image questions about book covers using Android's BitmapFactory. Resizing returns the
 * input bytes unchanged, so ResizeCover and MakeImageThumbnail only decode or pass on the original
 * data. IsImageThumbnailValid combines a byte-size limit with the dimensions read by GetImageSize.
 */
using System;
using System.Drawing;
using Size = System.Drawing.Size;

using Android.Graphics;
using Normevia.Resources;
using IxveTec.Configuration;
using IxveTec.Exceptions.Graphics;
using IxveTec.Services.Graphics;

namespace Normevia.Services.Graphics.Impl
{
    public class GraphicsService : IGraphicsService
    {
        /// <summary>
        /// Bounds passed to ResizeImageAndroid, which returns its input bytes without using them.
        /// </summary>
        public const int THUMBNAIL_MAX_WIDTH = 165;
        public const int THUMBNAIL_MAX_HEIGHT = 220;

        public const int THUMBNAIL_QUALITY = 100;

        public byte[] ResizeImageAndroid(byte[] imageData, float width, float height)
        {
            return imageData;
        }

        public byte[] ResizeCoverBytes(byte[] imageData)
        {
            return ResizeImageAndroid(imageData, THUMBNAIL_MAX_WIDTH, THUMBNAIL_MAX_HEIGHT);
        }
    
        public Bitmap ResizeCover(byte[] imageData)
        {
            var resizedData = ResizeCoverBytes(imageData);
            return BitmapFactory.DecodeByteArray(resizedData, 0, resizedData.Length);
        }

        private IAppConfiguration AppConfig { get; }

        public GraphicsService(IAppConfiguration appConfig) => 
            AppConfig = appConfig;

        public Size GetImageSize(byte[] sourceImageBytes)
        {
            try
            {
                // Any failure during decoding or measuring is rethrown as
                // InvalidImageFileException.
                using var bitmap = BitmapFactory.DecodeByteArray(sourceImageBytes, 0, sourceImageBytes.Length);

                return new Size( bitmap.Width, bitmap.Height );
            }
            catch (Exception e)
            {
                throw new InvalidImageFileException(e);
            }
        }
        
        public bool IsImageThumbnailValid(byte[] sourceImageBytes)
        {
            try
            {
                // Null input or input above 204800 bytes is rejected without decoding; a 250 KB
                // cover fails here.
                if (sourceImageBytes == null || sourceImageBytes.Length > 200 * 1024) // size limit 200K
                    return false;

                var size = GetImageSize(sourceImageBytes);

                // Both dimensions must be positive and no larger than AppConfig.CoverWidthMax.
                return !size.IsEmpty 
                       && size.Height <= AppConfig.CoverWidthMax
                       && size.Width <= AppConfig.CoverWidthMax
                       && size.Height > 0
                       && size.Width > 0;
            }
            catch
            {
                // Decoding errors, including the InvalidImageFileException from GetImageSize,
                // count as invalid instead of propagating.
                return false;
            }
        }

        public byte[] MakeImageThumbnail(byte[] sourceImageBytes)
            => ResizeCoverBytes(sourceImageBytes);
    }
}
