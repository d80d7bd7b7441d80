/*
 * Picker whose entries are built from a bound list and kept in step with it, and whose selected
 * index and bound SelectedItem follow each other. Setting ItemsSource fills the picker with one
 * text entry per source element, taken from the property named by Display or from ToString. For an
 * observable source it also attaches a handler so later adds, removes and resets are mirrored at
 * the same indexes. Choosing an entry sets SelectedItem to the source element at that index, and
 * setting SelectedItem moves the index to that element's position in the source. Display is read
 * only when items are turned into text, so changing it later does not redraw existing entries.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;

using Xamarin.Forms;

namespace Norvezo.Controls
{
    public class BindablePicker : Picker
    {
        /// <summary>
        /// Holds the handler attached to the current observable source so it can be detached when
        /// ItemsSource is replaced.
        /// </summary>
        NotifyCollectionChangedEventHandler itemsChanged;

        public BindablePicker()
        {
            SelectedIndexChanged += OnSelectedIndexChanged;
        }

        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// One-way: the picker reads the list but never writes it back.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create<BindablePicker, System.Collections.IEnumerable>(
            p => p.ItemsSource, null, BindingMode.OneWay, null,
            OnItemsSourcePropertyChanged);

        public object SelectedItem
        {
            get
            {
                return GetValue(SelectedItemProperty);
            }

            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }

        /// <summary>
        /// Two-way so a choice made in the picker flows back to the bound property.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create<BindablePicker, object>(
            p => p.SelectedItem, null, BindingMode.TwoWay, null,
            OnSelectedItemPropertyChanged);

        public static BindableProperty DisplayProperty = BindableProperty.Create<BindablePicker, string>(o => o.Display, null, BindingMode.OneWay);

        public string Display
        {
            get { return (string)GetValue(DisplayProperty); }
            set { SetValue(DisplayProperty, value); }
        }

        private static void OnItemsSourcePropertyChanged(BindableObject bindable, System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            var picker = (BindablePicker)bindable;

            var observable = newValue as INotifyCollectionChanged;

            // A replaced source no longer changes the picker.
            if (oldValue is INotifyCollectionChanged old)
                old.CollectionChanged -= picker.itemsChanged;

            if (observable != null)
            {
                // Removed items leave the picker at their index and added items come in at
                // theirs, so each index keeps matching the source; a cleared source clears the
                // picker.
                observable.CollectionChanged += picker.itemsChanged = (sender, args) =>
                {
                    if (args.Action == NotifyCollectionChangedAction.Reset)
                        picker.Items.Clear();

                    // Every removed item removes at the same starting index because later entries
                    // shift down: removing two items from index 1 deletes the entries first at 1
                    // and 2.
                    if (args.OldItems != null)
                    {
                        foreach (var item in args.OldItems)
                            picker.Items.RemoveAt(args.OldStartingIndex);
                    }

                    if (args.NewItems != null)
                    {
                        var itemDisplay = String.Empty;
                        var index = args.NewStartingIndex;

                        foreach (var item in args.NewItems)
                        {
                            if (picker.Display != null)
                            {
                                var prop = item.GetType().GetRuntimeProperties().FirstOrDefault(p => string.Equals(p.Name, picker.Display, StringComparison.OrdinalIgnoreCase));

                                if (prop != null)
                                {
                                    itemDisplay = prop.GetValue(item)?.ToString() ?? String.Empty;
                                }

                            }
                            else
                            {
                                itemDisplay = item.ToString();
                            }

                            // A negative NewStartingIndex appends; otherwise items fill
                            // consecutive slots, so two items added at index 2 land at 2 and 3.
                            picker.Items.Insert(index < 0 ? picker.Items.Count : index++, itemDisplay);
                        }
                    }
                };
            }

            // A null source leaves the existing entries in place, with no handler attached.
            if (newValue == null)
                return;

            // Rebuilds from scratch so entries match the new source one for one by index.
            picker.Items.Clear();

            var itemDisplay = String.Empty;

            foreach (var item in newValue)
            {
                if (picker.Display != null)
                {
                    var prop = item.GetType().GetRuntimeProperties().FirstOrDefault(p => string.Equals(p.Name, picker.Display, StringComparison.OrdinalIgnoreCase));

                    if (prop != null)
                    {
                        itemDisplay = prop.GetValue(item)?.ToString() ?? String.Empty;
                    }

                }
                else
                {
                    itemDisplay = item.ToString();
                }

                picker.Items.Add(itemDisplay);
            }
        }

        private static void OnSelectedItemPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = (BindablePicker)bindable;

            // An element not found in the source makes IndexOf return -1, which clears the
            // selection; a null SelectedItem leaves the index as it was.
            if (picker.ItemsSource != null && picker.SelectedItem != null)
            {
                picker.SelectedIndex = picker.ItemsSource.IndexOf(picker.SelectedItem);
            }
        }

        private void OnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            // Out-of-range indexes, including -1 for no selection, map to a null SelectedItem;
            // otherwise the element is read back from ItemsSource at the same index, which relies
            // on entries and source staying aligned.
            if (SelectedIndex < 0 || SelectedIndex > Items.Count - 1)
            {
                SelectedItem = null;
            }
            else
            {
                SelectedItem = ItemsSource[SelectedIndex];
            }
        }
    }
}
