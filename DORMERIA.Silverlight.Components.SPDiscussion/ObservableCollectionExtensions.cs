using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DORMERIA.Silverlight.Components.SPDiscussion
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>A new observable collection holding the items, in their order.</summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            return new ObservableCollection<T>(items);
        }
    }
}
