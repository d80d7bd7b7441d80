/*
 * Loads speakers for an event, for an activity or for all events, plus one speaker's details, from
 * local storage and, when online, from the service. Activities and speakers are joined by
 * ScheduleSpeakers rows, each holding one schedule item id and one speaker id. LoadSpeakersAll is
 * the only method here that writes them, and LoadDataByActivity, LoadDataWithInfo and
 * LoadSpeakersAll's first pass read them back. LoadData, LoadDetail and LoadSpeakersAll call the
 * listener with stored data first and again with fresh data once their requests succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Norvezo.Helper;
using Norvezo.Model;
using Norvezo.Rest.TELRIREL;

namespace Norvezo.DAO
{
    public class SpeakerDAO : BaseDAO
    {
        TelrirelApiRest rest;
        private IAsyncDataListener<Speaker> _listener;

        public SpeakerDAO(IAsyncDataListener<Speaker> listener)
        {
            rest = new TelrirelApiRest();
            _listener = listener;
        }

        public async Task LoadData(int _eventId)
        {
            // Stored speakers are sorted by name; the fetched list is passed on in the service's
            // order.
            var speakers = GetLocalData<Speaker>().Where(x => x.EventId == _eventId).OrderBy(x => x.Name).ToList();

            _listener.OnDataRetrieved(speakers);

            if (App.HasInternetConnection)
            {
                await Task.Run(() => rest.GetSpeakersByEvent(Settings.SessionToken, _eventId)).ContinueWith(speakersTask =>
                {
                    if (speakersTask.Exception != null || speakersTask.Result == null)
                    {
                        System.Console.WriteLine("ERRO AO BUSCAR PALESTRANTES DO EVENTO " + _eventId);
                        return;
                    }

                    // Only this event's old rows are deleted, and only after the fetch has
                    // succeeded, so a failed request keeps the list already sent.
                    foreach (var item in speakers)
                    {
                        Delete(item);
                    }

                    //Persist
                    Persist(speakersTask.Result);
                    _listener.OnDataRetrieved(speakersTask.Result);
                });
            }
        }

        /// <summary>
        /// Reads local data only and never calls the service, so it shows what LoadSpeakersAll last
        /// stored; a speaker linked twice to the activity appears twice.
        /// </summary>
        public async Task LoadDataByActivity(int activityId)
        {
            var speakers = new List<Speaker>();

            var schedules = GetLocalData<ScheduleSpeakers>();

            foreach (var item in schedules.Where(x => x.ScheduleItemId == activityId))
            {
                speakers.Add(GetLocalDetail<Speaker>(item.SpeakerId));
            }

            _listener.OnDataRetrieved(speakers);
        }
        
        public async Task LoadDetail(int speakerId, int eventId)
        {
            // The stored speaker goes out first; the fetched one replaces it in storage and is
            // sent as a second detail.
            var speaker = GetLocalDetail<Speaker>(speakerId);

            _listener.OnDetailRetrieved(speaker);

            if (App.HasInternetConnection)
            {
                await Task.Run(() => rest.GetSpeaker(Settings.SessionToken, speakerId, eventId)).ContinueWith(speakerTask =>
                {
                    if (speakerTask.Exception != null || speakerTask.Result == null)
                    {
                        System.Console.WriteLine("ERRO AO BUSCAR PALESTRANTES DO EVENTO ");
                        return;
                    }

                    Persist(speakerTask.Result);
                    _listener.OnDetailRetrieved(speakerTask.Result);
                });
            }
        }

        /// <summary>
        /// Synchronous and local only: it yields one entry per link, so a speaker in two activities
        /// is listed twice. A speaker without an event id looks up event 0; if any lookup for a
        /// link throws, that link is logged and skipped.
        /// </summary>
        public List<Speaker> LoadDataWithInfo()
        {
            var speakers = new List<Speaker>();
            var localData = GetLocalData<ScheduleSpeakers>().ToList();

            foreach (ScheduleSpeakers item in localData)
            {
                try
                {
                    var speaker = GetLocalDetail<Speaker>(item.SpeakerId);
                    var schedule = GetLocalDetail<ScheduleItem>(item.ScheduleItemId);
                    var evento = GetLocalDetail<Event>(speaker.EventId ?? 0);

                    speaker.EventName = evento.Name;
                    speaker.ActivityName = schedule.Title;

                    speakers.Add(speaker);
                }
                catch (Exception e)
                {
                    Console.Write(e.Message);
                }
            }

            return speakers;
        }

        public async Task LoadSpeakersAll()
        {

            var speakers = new List<Speaker>();

            var scheduleSpeakers = GetLocalData<ScheduleSpeakers>();

           
            // Each link has its own try, so one broken link skips only itself.
            foreach (var item in scheduleSpeakers)
            {
                try
                {
                    var schedule = GetLocalDetail<ScheduleItem>(item.ScheduleItemId);
                    var speaker = GetLocalDetail<Speaker>(item.SpeakerId);

                    speaker.ActivityName = schedule.Title;
                    speaker.ActivityId = schedule.Id;
                    speaker.EventName = GetLocalDetail<Event>(speaker.EventId ?? 0).Name;
                    

                    speakers.Add(speaker);
                }catch(Exception e)
                {
                    Console.Write("ERRO CONSULTA LOCAL - " + e.Message);
                }
            }
           
    
            // The locally joined list goes out before any request, so the listener gets stored
            // data even offline.
            _listener.OnDataRetrieved(speakers);

            if (App.HasInternetConnection)
            {
                // The remote refresh walks events, then each event's schedule, then each
                // activity's speakers, awaiting one request at a time: two events with three
                // activities each make 1 + 2 + 6 = 9 requests. Every event, activity and speaker
                // is deleted and persisted again to replace its stored row.
                await Task.Run(async () =>
                {

                   
                    var remoteData = new List<Speaker>();
                    var events = await rest.GetEvents(Settings.SessionToken);

                    // All schedule links are deleted once the events have come back, before any
                    // schedule is fetched; a failing events request leaves them as they were.
                    foreach (var item in scheduleSpeakers)
                    {
                        Delete(item);
                    }

                    foreach (var e in events)
                    {
                        if (e != null)
                        {
                            Delete(e);
                            Persist(e);

                            try
                            {
                                // A failing schedule request skips only this event, and a failing
                                // speaker request skips only this activity. The list sent at the
                                // end can then be partial, and the links removed above are not
                                // recreated for the skipped parts.
                                var activities = await rest.GetSchedule(Settings.SessionToken, e.Id);
                                foreach (var s in activities)
                                {
                                    if (s != null) 
                                    {
                                        Delete(s);
                                        Persist(s);
                                        try
                                        {
                                            var activitySpeakers = await rest.GetSpeakersByScheduleItem(Settings.SessionToken, s.Id, e.Id);
                                            foreach (var sp in activitySpeakers)
                                            {
                                                if (sp != null)
                                                {
                                                    Delete(sp);
                                                    Persist(sp);

                                                    // One link row per speaker and activity rebuilds the
                                                    // join that the local loads read.
                                                    Persist(new ScheduleSpeakers()
                                                    {
                                                        ScheduleItemId = s.Id,
                                                        SpeakerId = sp.Id
                                                    });


                                                    // These fields are set after the speaker is stored
                                                    // and fill the copy sent to the listener, matching
                                                    // what the local join produces.
                                                    sp.ActivityName = s.Title;
                                                    sp.ActivityId = s.Id;
                                                    sp.EventName = e.Name;
                                                    sp.EventId = e.Id;

                                                    remoteData.Add(sp);
                                                }

                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.Write("ERRO REQUEST", ex.Message);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.Write("ERRO REQUEST", ex.Message);
                            }
                        }
                    }

                    return remoteData;
                })
                .ContinueWith(speakersTask =>
                {
                    // An error from the events request faults the whole task, so the listener gets
                    // no second list.
                    if (speakersTask.Exception != null || speakersTask == null)
                    {
                        System.Console.WriteLine("ERRO AO BUSCAR PALESTRANTES DO EVENTO ");
                        return;
                    }

                    _listener.OnDataRetrieved(speakersTask.Result);
                });
            }
        }
    }
}
