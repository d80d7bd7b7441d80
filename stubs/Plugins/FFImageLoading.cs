// Stand-in for the FFImageLoading packages (Xamarin.FFImageLoading.Forms, .Transformations): a plain
// Xamarin.Forms Image with no cache, so invalidating the cache does nothing.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        All,
        Memory,
        Disk
    }
}

namespace FFImageLoading.Transformations
{
    /// <summary>
    /// Carries no drawing: images show uncropped.
    /// </summary>
    public class CircleTransformation
    {
    }
}

namespace FFImageLoading.Forms
{
    using FFImageLoading.Cache;

    public class CachedImage : Image
    {
        public static Task InvalidateCache(ImageSource source, CacheType cacheType, bool removeSimilar = false)
        {
            return Task.CompletedTask;
        }
    }
}
