/*
 * Loads an event's downloads for a listener in two steps: stored rows first, then, when connected,
 * a fresh list from the service that replaces them. The listener may be called twice, or not at
 * all when nothing is stored and the fetch is skipped or fails.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Norvezo.Helper;
using Norvezo.Model;
using Norvezo.Rest.TELRIREL;

namespace Norvezo.DAO
{
    public class DownloadDAO : BaseDAO
    {
        TelrirelApiRest rest;
        private IAsyncDataListener<Download> _listener;

        public DownloadDAO(IAsyncDataListener<Download> listener)
        {
            _listener = listener; 
            rest = new TelrirelApiRest();
        }


        public async Task LoadData(int _eventId)
        {
            // Only this event's stored downloads are shown and, after a fetch, replaced.
            var localDownloads = GetLocalData<Download>().Where(x => x.EventId == _eventId).ToList();
            if (localDownloads != null && localDownloads.Count > 0)
            {
                _listener.OnDataRetrieved(localDownloads);
            }

            if (HasConnection)
            {
                try
                {
                    var downloads = await rest.GetDownloads(Settings.SessionToken, _eventId);

                    // Old rows are deleted only after the fetch has succeeded, so a failed request
                    // keeps the cached list.
                    foreach (var item in localDownloads)
                    {
                        Delete(item);
                    }

                    Persist(downloads);

                    _listener.OnDataRetrieved(downloads);
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.StackTrace);
                }
            }
        }
    }
}
