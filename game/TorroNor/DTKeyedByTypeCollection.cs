/*
 * A KeyedCollection keyed by each item's runtime type, so it holds at most one item per exact
 * type, plus generic helpers that match by assignability with "is T". Because of that, a query for
 * a base type or interface also finds subclasses. Find, Remove and GetIndexForKey take the first
 * match in insertion order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TorroNor
{
    public class DTKeyedByTypeCollection<TItem> : KeyedCollection<Type, TItem>
    {
        public DTKeyedByTypeCollection()
        {

        }

        public DTKeyedByTypeCollection(IEnumerable<TItem> items)
        {
            foreach(TItem item in items)
            {
                // KeyedCollection throws ArgumentException when a second item of the same exact
                // type is added.
                this.Add(item);
            }
        }

        public int GetIndexForKey<T>()
        {
            int index = 0;
            foreach(TItem item in this)
            {
                if (item is T)
                {
                    return index;
                }
                index++;
            }
            // -1 means no item is assignable to T.
            return -1;
        }

        public IDictionary<Type, TItem> GetDictionary()
        {
            // Can be null while the collection is empty, because KeyedCollection creates its
            // lookup dictionary when items are added.
            return this.Dictionary;
        }

        protected override Type GetKeyForItem(TItem item)
        {
            // Adding null fails here, because GetType is called on the item.
            return item.GetType ();
        }

        public T Find<T>() {
            foreach (TItem item in this) {
                if (item is T) {
                    return (T)(object) item;
                }
            }
            // Returns null for reference types when nothing matches.
            return default(T);
        }

        public Collection<T> FindAll<T> ()
        {
            Collection<T> ret = new Collection<T> ();
            foreach (TItem item in this)
            {
                if (item is T)
                {
                    ret.Add((T)(object)item);
                }
            }
            return ret;
        }

        protected override void InsertItem(int index, TItem item)
        {
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, TItem item)
        {
            base.SetItem(index, item);
        }

        public T Remove<T>() 
        {
            foreach (TItem item in this)
            {
                if (item is T)
                {
                    // Returns right after removing, because going on with the foreach after the
                    // collection has changed would throw.
                    this.Remove(item);
                    return (T)(object)item;
                }
            }
            return default(T);
        }

        public Collection<T> RemoveAll<T>() // required to remove all occurences
        {
            // Matches are gathered first and removed afterwards, because removing while
            // enumerating this collection would throw.
            Collection<T> ret = FindAll<T>();
            foreach (T item in ret)
            {
                this.Remove((TItem)(object)item);
            }
            return ret;
        }
    }
}
