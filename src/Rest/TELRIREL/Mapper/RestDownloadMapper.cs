/*
 * Turns a REST download record into a domain Download tied to the event id given at construction,
 * stripping accents from the path and building a download URL. Mapping back the other way throws
 * NotImplementedException.
 */
using System;
using Norvezo.Model;
using Norvezo.Rest.TELRIREL.Model.Downloads;
using Norvezo.Util;

namespace Norvezo.Rest.TELRIREL.Mapper
{
    public class RestDownloadMapper : IMapper<Download, RestDownload>
    {
        private readonly int _eventId;

        public RestDownloadMapper(int eventId)
        {
            _eventId = eventId;
        }
        
        public Download ToDomainEntity(RestDownload source)
        {
            if (source == null){ return null; }
            // Path is coalesced to an empty string first because RemoverAcentos calls Replace on
            // it, which throws on null. Url joins the base image URL, the event id and the
            // material id: event 7 with material 42 gives {base}/material/download/7/42.
            return new Download
            {
                Id = source.MaterialId,
                EventId = _eventId,
                Path = FieldValidationUtil.RemoverAcentos(source.Path ?? ""),
                FileType = source.FileType,
                Created = source.Created,
                AvailableAll = source.AvailableAll,
                Url = string.Format("{0}/material/download/{1}/{2}", App.BASE_IMAGE_URL, _eventId, source.MaterialId)
            };
        }

        public RestDownload ToRepositoryEntity(Download source)
        {
            throw new NotImplementedException();
        }
    }
}
