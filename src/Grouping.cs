/*
 * Keeps items under one key as an observable collection; the constructor adds them through Items,
 * raising no change notifications.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Norvezo
{
	public class Grouping<K, T> : ObservableCollection<T>
	{
		public K Key { get; private set; }

		public Grouping(K key, IEnumerable<T> items)
		{
			Key = key;
			foreach (var item in items)
				this.Items.Add(item);
		}
    }
}
