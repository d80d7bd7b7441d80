/*
 * Loads an event's partners, one partner's details and check-ins, showing stored data first and
 * then the service's answer when online. Sponsors are stored apart from their sponsor class and
 * linked through SponsorClassId, which is filled from the fetched partner and used to reattach the
 * class on the next local load. Each method wraps its work in one try, so an error anywhere,
 * including inside an awaited continuation, is logged and ends the call.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Norvezo.Helper;
using Norvezo.Rest.TELRIREL;
using Norvezo.Model;


namespace Norvezo.DAO
{
    public class PartnersDAO : BaseDAO
    {

        TelrirelApiRest rest;

        private IAsyncDataListener<Partner> _listener;

        public PartnersDAO(IAsyncDataListener<Partner> listener)
        {
            rest = new TelrirelApiRest();
            _listener = listener;
        }

        public async Task LoadData(int _eventId)
        {
            try
            {
                var localPartners = GetLocalData<Partner>().Where(x => x.EventId == _eventId);

                foreach (var partner in localPartners)
                {
                    if (partner.IsSponsor)
                    {
                        // Value throws for a sponsor without a class id; the outer catch then logs
                        // it and the listener receives nothing from this call.
                        partner.SponsorClass = GetLocalDetail<SponsorClass>(partner.SponsorClassId.Value);
                    }
                }

                _listener.OnDataRetrieved(localPartners);
                
                if(App.HasInternetConnection)
                {    
                    await Task.Run(() => rest.GetPartners(Settings.SessionToken, _eventId)).ContinueWith(partnersTask =>
                    {
                        // Exception is checked first, since reading Result of a faulted task would
                        // rethrow.
                        if (partnersTask.Exception != null || partnersTask.Result == null)
                        {
                            System.Console.WriteLine("ERRO AO BUSCAR PARCEIROS DO EVENTO " + _eventId);
                            return;
                        }

                        // Stored rows are not cleared first; each fetched partner and its class
                        // are persisted one by one.
                        foreach (var partner in partnersTask.Result)
                        {
                            partner.SponsorClassId = partner.SponsorClass.Id;
                           
                            Persist(partner);
                            Persist(partner.SponsorClass);
                        }

                        _listener.OnDataRetrieved(partnersTask.Result);
                    });
                }
            } catch(Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        public async Task LoadDetail(int partnerId)
        {
            try
            {
                var partner = GetLocalDetail<Partner>(partnerId);
                _listener.OnDetailRetrieved(partner);

                // The fetched partner is passed on but not persisted, so offline detail views show
                // what the last list load stored.
                if(App.HasInternetConnection)
                {    
                    await Task.Run(() => rest.GetPartner(Settings.SessionToken, partnerId)).ContinueWith(partnerTask => {
                        if (partnerTask.Exception != null || partnerTask.Result == null)
                        {
                            System.Console.WriteLine("ERRO AO FAZER CHECKIN NO PARCEIRO " + partnerId);
                            return;
                        }

                        _listener.OnDetailRetrieved(partnerTask.Result);
                    });
                }
            } catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public async Task DoCheckin(int partnerId, int _eventId)
        {
            try
            {
                // Offline, nothing happens and the listener is not called; after a failed request
                // it gets null, so the caller can tell a failure apart from a result.
                if(App.HasInternetConnection)
                {
                    await Task.Run(() => rest.CheckinPartner(Settings.SessionToken,partnerId,_eventId)).ContinueWith(checkinTask => {
                        if (checkinTask.Exception != null || checkinTask.Result == null)
                        {
                            System.Console.WriteLine("ERRO AO FAZER CHECKIN NO PARCEIRO " + partnerId);
                            _listener.OnDetailRetrieved(null);
                            return;
                        }

                        _listener.OnDetailRetrieved(checkinTask.Result);
                    });
                }
            } catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
