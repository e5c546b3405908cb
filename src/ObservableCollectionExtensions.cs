/*
 * Adds an in-place RemoveAll to ObservableCollection that removes each element matching the
 * condition. The collection raises one change notification per removed element.
 */
using System;
using System.Collections.ObjectModel;

namespace UnMetalSaveManager
{
    public static class ObservableCollectionExtensions
    {
        public static void RemoveAll<T>(this ObservableCollection<T> collection, Func<T, bool> condition)
        {
            // Walking from the end means RemoveAt never shifts an element that has not been
            // checked yet.
            for (int i = collection.Count - 1; i >= 0; i--)
            {
                if (condition(collection[i])) collection.RemoveAt(i);
            }
        }
    }
}
