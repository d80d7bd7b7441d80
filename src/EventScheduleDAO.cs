/*
 * Loads schedule items for a listener, mostly from two sources in turn. The local database is read
 * and delivered first; then, when a connection exists, a TelrirelApiRest call runs on the thread
 * pool and its continuation rewrites the cache and delivers the server result, so a listener can
 * be called twice. Speakers are tied to items through ScheduleSpeakers link rows, which are
 * written when caching and followed when reading back. A failed or null server result is only
 * logged, so the cached delivery stays the last one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Norvezo.Helper;
using Norvezo.Model;
using Norvezo.Rest.TELRIREL;
using Xamarin.Forms;

namespace Norvezo
{
    public class EventScheduleDAO : BaseDAO
    {
        private TelrirelApiRest rest;
        private IAsyncDataListener<ScheduleItem> _listener;

        public EventScheduleDAO(IAsyncDataListener<ScheduleItem> listener)
        {
            _listener = listener;
            rest = new TelrirelApiRest();
        }

        public async Task LoadFavorites()
        {
            if (HasConnection)
            {
                // No cache read and nothing stored: offline the listener is never called.
                // Exception is tested before Result because reading Result of a faulted task would
                // rethrow.
                await Task.Run(() => rest.GetFavorites(Settings.SessionToken,0)).ContinueWith((scheduleTask) =>
                {
                    if (scheduleTask.Exception != null || scheduleTask.Result is null)
                    {
                        Console.WriteLine("ERRO AO BUSCAR FAVORITES");
                        return;
                    }

                    foreach (var item in scheduleTask.Result)
                    {
                        // Every returned item is marked as a favorite before delivery.
                        item.IsFavorite = true;
                    }

                    _listener.OnDataRetrieved(scheduleTask.Result);
                });
            }
        }

        public async Task LoadDataByEvent(int eventId)
        {
            // Read before the fetch because the speaker rows written below copy this event's Name.
            Norvezo.Model.Event currentEvent = GetLocalDetail<Event>(eventId);

            // Cached items of the event get their speakers rebuilt from the link rows, each
            // speaker read by key.
            List<ScheduleItem> schedule = GetLocalData<ScheduleItem>().Where(x => x.EventObjectId == eventId).ToList();
            var scheduleSpeakers = GetLocalData<Norvezo.Model.ScheduleSpeakers>();
            foreach (var item in schedule)
            {
                foreach (var speaker in scheduleSpeakers.Where(x => x.ScheduleItemId == item.Id))
                {
                    item.Speakers.Add(GetLocalDetail<Speaker>(speaker.SpeakerId));
                }
            }
            // This first delivery happens even when the cache is empty, e.g. an empty list on a
            // first visit.
            _listener.OnDataRetrieved(schedule);


            if (HasConnection)
            {
                await Task.Run(() => rest.GetSchedule(Settings.SessionToken, eventId)).ContinueWith((scheduleTask) =>
                {
                    if (scheduleTask.Exception != null || scheduleTask.Result is null)
                    {
                        Console.WriteLine("ERRO AO BUSCAR AGENDA DO EVENTO " + eventId);
                        return;
                    }

                    // An empty server list leaves the cache untouched but is still passed to the
                    // listener below.
                    if (scheduleTask.Result != null && scheduleTask.Result.Count() > 0)
                    {
                        // Old rows are removed using the snapshot taken before the fetch, so items
                        // the server dropped leave the cache along with their links.
                        foreach (var item in schedule)
                        {
                            foreach (var speaker in scheduleSpeakers.Where(x => x.ScheduleItemId == item.Id))
                            {
                                Delete(speaker);
                            }
                            Delete(item);
                        }

                        Persist(scheduleTask.Result);
                        foreach (var item in scheduleTask.Result)
                        {
                            Persist<Survey>(item.Surveys);
                            foreach (var speaker in item.Speakers)
                            {
                                Persist(new Norvezo.Model.ScheduleSpeakers() { ScheduleItemId = item.Id, SpeakerId = speaker.Id });

                                // A speaker is written again for each item it appears in, with
                                // that item's ActivityId and ActivityName, the last item in the
                                // response being written last.
                                speaker.ActivityId = item.Id;
                                speaker.ActivityName = item.Title;
                                speaker.EventId = eventId;
                                speaker.EventName = currentEvent.Name;

                            }
                            Persist<Speaker>(item.Speakers);
                        }
                    }

                    _listener.OnDataRetrieved(scheduleTask.Result);
                });
            }

        }

        public async Task LoadData(int speakerId, int _eventId)
        {

            List<ScheduleItem> result = new List<ScheduleItem>();

            // Cached activities are found through the speaker's link rows and kept only when they
            // belong to _eventId.
            var localScheduleSpeakers = GetLocalData<Norvezo.Model.ScheduleSpeakers>().Where(x => x.SpeakerId == speakerId);
            foreach (var scheduleSpeaker in localScheduleSpeakers)
            {
                var activity = GetLocalDetail<ScheduleItem>(scheduleSpeaker.ScheduleItemId);
                if (activity.EventObjectId == _eventId)
                {
                    result.Add(activity);
                }
            }
            _listener.OnDataRetrieved(result);


            if (HasConnection)
            {
                await Task.Run(() => rest.GetScheduleForSpeaker(Settings.SessionToken, _eventId, speakerId)).ContinueWith((scheduleTask) =>
                {
                    if (scheduleTask.Exception != null || scheduleTask.Result is null)
                    {
                        Console.WriteLine("ERRO AO BUSCAR AGENDA DO EVENTO " + _eventId);
                        return;
                    }

                    // Nothing is deleted here, only inserted or updated (a link row only when
                    // missing), so stale links stay in the cache.
                    if (scheduleTask.Result != null && scheduleTask.Result.Count() > 0)
                    {
                        Persist(scheduleTask.Result);
                        // The link table is read once here and used to skip pairs already stored.
                        var links = GetLocalData<Norvezo.Model.ScheduleSpeakers>();
                        foreach (var item in scheduleTask.Result)
                        {
                            if (item.Speakers != null && item.Speakers.Count > 0)
                            {
                                Persist<Speaker>(item.Speakers);
                                foreach (var speaker in item.Speakers)
                                {
                                    if (!links.Any(x => x.ScheduleItemId == item.Id && x.SpeakerId == speaker.Id))
                                        Persist(new Norvezo.Model.ScheduleSpeakers() { ScheduleItemId = item.Id, SpeakerId = speaker.Id });
                                }
                            }
                        }
                    }

                    // Unlike the cache path, the server list is stored whole but delivered
                    // filtered to _eventId.
                    _listener.OnDataRetrieved(scheduleTask.Result.Where(x => x.EventObjectId == _eventId));
                });


            }
        }

        public async Task LoadDetail(int scheduleItemId, int _eventId)
        {
            // Queued on the main thread, so the cached detail is delivered later, not before this
            // method moves on to the fetch.
            Device.BeginInvokeOnMainThread(() => 
            {
                ScheduleItem localScheduleItem = GetLocalDetail<ScheduleItem>(scheduleItemId);
                // GetLocalDetail gives a new item when the read fails, whose Id then differs, e.g.
                // 0 against a requested 7, and nothing cached is delivered.
                if (localScheduleItem.Id != scheduleItemId) return;
                var localScheduleSpeakers = GetLocalData<Norvezo.Model.ScheduleSpeakers>().Where(x => x.ScheduleItemId == scheduleItemId);
                foreach (var localScheduleSpeaker in localScheduleSpeakers)
                {
                    localScheduleItem.Speakers.Add(GetLocalDetail<Speaker>(localScheduleSpeaker.SpeakerId));
                }
                _listener.OnDetailRetrieved(localScheduleItem);
            });

            if (HasConnection)
            {
                await Task.Run(async () =>
                {
                    Console.WriteLine("SCHEDULE_DAO_RUN =>" + Thread.CurrentThread.ManagedThreadId);
                    return await rest.GetScheduleItem(Settings.SessionToken, scheduleItemId, _eventId);
                }).ContinueWith((scheduleTask) =>
                {
                    if (scheduleTask.Exception != null || scheduleTask.Result is null)
                    {
                        Console.WriteLine("ERRO AO BUSCAR AGENDA DO EVENTO " + _eventId);
                        return;
                    }

                    // The item, its speakers and surveys are persisted; link rows are added only
                    // for pairs not yet stored, by querying the link table once per speaker.
                    Persist(scheduleTask.Result);
                    Persist<Speaker>(scheduleTask.Result.Speakers);
                    Persist<Survey>(scheduleTask.Result.Surveys);

                    foreach (var item in scheduleTask.Result.Speakers)
                    {
                        var local = GetLocalData<Norvezo.Model.ScheduleSpeakers>().Where(x => x.ScheduleItemId == scheduleTask.Result.Id && x.SpeakerId == item.Id);
                        if (local.Count() == 0)
                        {
                            Persist(new Norvezo.Model.ScheduleSpeakers()
                            {
                                ScheduleItemId = scheduleTask.Result.Id,
                                SpeakerId = item.Id
                            });
                        }
                    }

                    _listener.OnDetailRetrieved(scheduleTask.Result);
                    Console.WriteLine("SCHEDULE_DAO_CONTINUE =>" + Thread.CurrentThread.ManagedThreadId);
                });

            }
        }

        public async Task SetFavorite(ScheduleItem item)
        {
            if (App.HasInternetConnection)
            {
                // Sends the item's current IsFavorite and then echoes the same item to the
                // listener; offline nothing is sent and no callback occurs, and an exception from
                // the call reaches the caller.
                await rest.SetScheduleItemFavorite(Settings.SessionToken, item.Id, item.IsFavorite);
                _listener.OnDetailRetrieved(item);
            }
        }

        public List<ScheduleItem> LoadDataBySpeakerId(int speakerId)
        {

            // Synchronous, cache-only counterpart of LoadData's first step, without the event
            // filter: every activity linked to the speaker is returned.
            List<ScheduleItem> result = new List<ScheduleItem>();

            var localScheduleSpeakers = GetLocalData<Norvezo.Model.ScheduleSpeakers>().Where(x => x.SpeakerId == speakerId);
            foreach (var scheduleSpeaker in localScheduleSpeakers)
            {
                var activity = GetLocalDetail<ScheduleItem>(scheduleSpeaker.ScheduleItemId);
                result.Add(activity);
            }

            return result;
        }
    }
}
