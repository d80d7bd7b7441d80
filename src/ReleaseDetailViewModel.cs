/*
 * Exposes one schedule item's release for read-only binding. Title and subtitle come straight from
 * the item, while the release fields fall back when the item has no Release. The item is captured
 * once and must not be null, as every getter reads it.
 */
using Norvezo.Model;

namespace Norvezo
{
    public class ReleaseDetailViewModel : BaseViewModel
    {
        private readonly ScheduleItem _item;

        public ReleaseDetailViewModel(ScheduleItem item)
        {
            _item = item;
        }

        public bool HasRelease
        {
            get
            {
                return _item.Release != null;
            }
        }

        public string ReleaseImage
        {
            get
            {
                if (_item.Release != null)
                {
                    return _item.Release.ReleaseImage;
                }

                return "";
            }
        }

        public string Title
        {
            get
            {
                return _item.Title; 
            }
        }

        public string Subtitle
        {
            get
            {
                return _item.Subtitle;
            }
        }

        public string Description
        {
            get
            {
                if (_item.Release != null)
                {
                    return _item.Release.Description;
                }

                // The image falls back to an empty string, but the description falls back to the
                // visible "Não disponível" text.
                return "Não disponível";
            }
        }
    }
}
