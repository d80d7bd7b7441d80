using System;
using System.IO;
using Android.Graphics;
using Norvezo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(Norvezo.Droid.Services.ImageServices))]
namespace Norvezo.Droid.Services
{
    /// <summary>
    /// Scales the image file to fit the given size and returns it as Base64, the form the profile
    /// upload sends as "photo".
    /// </summary>
    public class ImageServices : IImageServices
    {
        public string ResizeImage(string filename, float width, float height)
        {
            Bitmap originalImage = BitmapFactory.DecodeFile(filename);
            float scale = Math.Min(width / originalImage.Width, height / originalImage.Height);
            Bitmap resizedImage = Bitmap.CreateScaledBitmap(originalImage, (int)(originalImage.Width * scale), (int)(originalImage.Height * scale), false);

            using (MemoryStream ms = new MemoryStream())
            {
                resizedImage.Compress(Bitmap.CompressFormat.Png, 100, ms);
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }
}
