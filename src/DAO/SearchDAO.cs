/*
 * Passes a search string to the service and hands the matches to a listener; results are never
 * stored locally. Each path through LoadData ends in one listener call, with the matches or an
 * empty list.
 */
using System;
using System.Collections.Generic;
using Norvezo.Rest.TELRIREL;
using Norvezo.Model;
using Norvezo.Helper;
using System.Threading.Tasks;

namespace Norvezo.DAO
{
    public class SearchDAO : BaseDAO
    {
        TelrirelApiRest rest;
        private IAsyncDataListener<SearchResult> _listener;

        public SearchDAO(IAsyncDataListener<SearchResult> listener)
        {
            rest = new TelrirelApiRest();
            _listener = listener;
        }

        /// <summary>
        /// Search runs only online and is never cached. Offline or on failure, the listener gets an
        /// empty result.
        /// </summary>
        public async Task LoadData(string filter)
        {
            if (App.HasInternetConnection)
            {
                await Task.Run(() => rest.SearchAll(Settings.SessionToken, filter))
                 .ContinueWith(searchTask =>
                 {
                     // Exception is checked before Result, because reading Result of a faulted
                     // task would rethrow its error wrapped in an AggregateException. A null
                     // result is treated the same as an error.
                     if (searchTask.Exception != null || searchTask.Result == null)
                     {
                         System.Console.WriteLine("ERRO AO PESQUISAR " + filter);
                         _listener.OnDataRetrieved(new List<SearchResult>());
                         return;
                     }


                     _listener.OnDataRetrieved(searchTask.Result);
                 });
            }
            else
            {
                _listener.OnDataRetrieved(new List<SearchResult>());
            }
        }
    }
}
