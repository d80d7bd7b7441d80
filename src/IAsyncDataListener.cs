/*
 * Callbacks that deliver a fetched list of items or one item's detail.
 */
using System.Collections.Generic;

namespace Norvezo
{
    public interface IAsyncDataListener<T>
    {
         void OnDataRetrieved(IEnumerable<T> data);
         void OnDetailRetrieved(T detail);
    }
}
