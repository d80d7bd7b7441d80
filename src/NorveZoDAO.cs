/*
 * Loads events for a listener, cached first and then from the server when online. The list shows
 * only top-level events, those with no ParentId, in Order; child events are read from the cache by
 * ParentId; the detail combines an event with its cached menu items, banners and surveys. Server
 * results replace the cached rows before being delivered, and server failures are only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Norvezo.Helper;
using Norvezo.Rest.TELRIREL;
using Norvezo.Model;

namespace Norvezo
{
    public class NorveZoDAO : BaseDAO
    {
        private TelrirelApiRest rest;
        private IAsyncDataListener<Event> _listener;

        public NorveZoDAO(IAsyncDataListener<Event> listener)
        {
            _listener = listener;
            rest = new TelrirelApiRest();
        }

        public async Task LoadData()
        {

            // Sorted before filtering here and filtered before sorting below; both give top-level
            // events in Order.
            List<Norvezo.Model.Event> localEvents = GetLocalData<Event>().OrderBy(x => x.Order).Where(x => x.ParentId == null).ToList();
            foreach (var item in localEvents)
            {
                item.MenuItems = GetLocalData<MenuItem>().Where(x => x.EventId == item.Id).ToList();
            }

            // An empty cache produces no first callback, so a listener that is offline with an
            // empty cache is never called.
            if (localEvents != null && localEvents.Count > 0)
            {
                _listener.OnDataRetrieved(localEvents);
            }

            if (HasConnection)
            {
                await Task.Run(() => rest.GetEvents(Settings.SessionToken)).ContinueWith((eventTask) =>
                {
                    if (eventTask.Exception != null || eventTask.Result is null)
                    {
                        Console.WriteLine("ERRO AO BUSCAR EVENTOS");
                        return;
                    }

                    // All cached events, top-level and child, are deleted and the full server
                    // list, children included, is stored; menu items are left as they are.
                    List<Event> storedEvents = GetLocalData<Event>();

                    foreach (var item in storedEvents)
                    {
                        Delete(item);
                    }

                    Persist(eventTask.Result);

                    _listener.OnDataRetrieved(eventTask.Result.Where(x => x.ParentId == null).OrderBy(x => x.Order).ToList());
                });

            }
        }

        public bool HasChildren(int eventId)
        {
            return GetLocalData<Event>().Any(x => x.ParentId == eventId);
        }

        public async Task LoadChildren(int? eventId)
        {
            // ParentId == eventId uses lifted equality on int?, so a null eventId yields the
            // events without a parent.
            _listener.OnDataRetrieved(GetLocalData<Event>().Where(x => x.ParentId == eventId).OrderBy(x => x.Order).ToList());
        }

        public async Task LoadDetail(int eventId)
        {
            // The store may give null for an event not yet cached.
            Event localEvent = GetLocalDetail<Event>(eventId) ?? new Event();
            try
            {
                localEvent.MenuItems = GetLocalData<MenuItem>().Where(x => x.EventId == eventId).ToList();
                localEvent.Banners = GetLocalData<Norvezo.Model.Banner>().Where(x => x.EventId == eventId).ToList();
                localEvent.Surveys = GetLocalData<Survey>().Where(x => x.EventId == eventId).ToList();
                // An event not yet cached reads as a new empty Event: only a cached one is shown.
                if (localEvent.Id == eventId)
                {
                    _listener.OnDetailRetrieved(localEvent);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            if (App.HasInternetConnection)
            {
                await Task.Run(() => rest.GetEvent(Settings.SessionToken, eventId)).ContinueWith((cloudEventTask) =>
                {
                    if (cloudEventTask.Exception != null || cloudEventTask.Result is null)
                    {
                        Console.WriteLine("ERRO AO BUSCAR EVENTO DETALHE");
                        return;
                    }

                    // Deletes use the lists loaded above, so only rows cached before the fetch are
                    // removed.
                    Delete(localEvent);

                    foreach (var item in localEvent.MenuItems)
                    {
                        Delete(item);
                    }

                    foreach (var item in localEvent.Banners)
                    {
                        Delete(item);
                    }

                    foreach (var item in localEvent.Surveys)
                    {
                        Delete(item);
                    }

                    Persist(cloudEventTask.Result);
                    Persist<Norvezo.Model.Banner>(cloudEventTask.Result.Banners);
                    Persist<Survey>(cloudEventTask.Result.Surveys);
                    foreach (var item in cloudEventTask.Result.MenuItems)
                    {
                        // Menu items are stamped with the event's Id because the cache path finds
                        // them by EventId.
                        item.EventId = cloudEventTask.Result.Id;
                        Persist(item);
                    }

                    _listener.OnDetailRetrieved(cloudEventTask.Result);
                });
            }

        }

        public async Task CheckinEvent(int eventId)
        {
            if (App.HasInternetConnection)
            {
                // The task is not awaited, so its failure is never observed and the caller gets no
                // result.
                Task.Run(() => rest.CheckinEvent(Settings.SessionToken, eventId));
            }
        }

        public Norvezo.Model.Event LoadMenuItems(int eventId)
        {
            Norvezo.Model.Event localEvent = GetLocalDetail<Event>(eventId);
            // Unlike LoadDetail, a null from the store is returned as is.
            if (localEvent != null)
            {
                localEvent.MenuItems = GetLocalData<MenuItem>().Where(x => x.EventId == eventId).ToList();
            }

            return localEvent;
        }

    }
}
