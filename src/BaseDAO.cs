/*
 * Shared local-database helpers for the data access classes. Writes and deletes go through
 * DbHelper.Database with each exception caught and written to the console, so callers never see a
 * storage failure. Reads return all rows of a type, the first row, or a row by key, and LoadPage
 * adds a fetch, store and notify sequence for list pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Norvezo.Helper;
using Iridium.DB;

namespace Norvezo
{
    public class BaseDAO
    {
        public void Persist<T>(T model)
        {
            // Insert is tried first; only a SqliteException leads to a second attempt with Update,
            // and any other error, or a failed Update, is just logged.
            try
            {
                // Salvando no banco local
                DbHelper.Database.Insert<T>(model);
            }
            catch (SqliteException sqlExcep)
            {
                Console.WriteLine(sqlExcep.Message);
                try
                {
                    // Salvando no banco local
                    DbHelper.Database.Update<T>(model);
                }
                catch (Exception excep)
                {
                    Console.WriteLine(excep.Message);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
         
        public void Persist<T>(IEnumerable<T> modelList)
        {
            try
            {
                // Each item goes through the single-model Persist, which swallows its own errors,
                // so one failing item does not stop the rest; a null list throws here and is
                // logged by the catch.
                foreach (T model in modelList)
                {
                    Persist(model);
                }
            }
            catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}

        public void Delete<T>(T model)
        {
            try
            {
                DbHelper.Database.Delete<T>(model);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        public T GetLocalDetail<T>() where T : new()
        {
            List<T> list = DbHelper.Database.DataSet<T>().ToList();

            // Returns whichever row the data set yields first, or a new T when the table is empty;
            // callers detect the empty case from default field values.
            if (list.Count > 0)
                return list.First();

            return new T();
        }

        public T GetLocalDetail<T>(int pk) where T : new()
        {
            // Stays a new T only when Read throws; whatever Read returns, including null, is
            // passed on.
            T detail = new T();
            try
            {
                detail = DbHelper.Database.Read<T>(pk);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return detail;
        }

        public List<T> GetLocalData<T>() where T : new()
        {
            return DbHelper.Database.DataSet<T>().ToList();
        }

        /// <summary>
        /// Fetches a list page, stores it and hands it on; offline or on failure the listener gets
        /// null.
        /// </summary>
        protected async Task LoadPage<T>(string url, Func<string, List<T>> parse, IAsyncDataListener<T> listener)
        {
            try
            {
                if (!App.HasInternetConnection)
                {
                    listener.OnDataRetrieved(null);
                    return;
                }

                WebRequest request = WebRequest.Create(url);
                request.ContentType = "text/plain";
                request.Method = "GET";
                using (WebResponse response = await request.GetResponseAsync())
                using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                {
                    // A parse error, like a network error, lands in the catch and the listener
                    // gets null; items are stored before the listener sees them.
                    var items = parse(sr.ReadToEnd());
                    Persist<T>(items);
                    listener.OnDataRetrieved(items);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                listener.OnDataRetrieved(null);
            }
        }

        public bool HasConnection
        {
            get 
            {
                return App.HasInternetConnection;
            }
        }


    }
}
