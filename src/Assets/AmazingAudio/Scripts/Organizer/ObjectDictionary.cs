/*
 * Maps integer keys to values and returns a fallback object, given to the constructor, whenever a
 * key is absent instead of throwing. AddValue inserts or overwrites, and DestroyValue and
 * DestroyAll remove entries. The backing dictionary is exposed through a property with a private
 * setter, so callers can iterate or change its contents but not replace it.
 */
using System.Collections.Generic;

namespace Amazing.Audio
{
    internal class ObjectDictionary<T>
    {
        public ObjectDictionary(T nullObject)
        {
            this.ObjctDictionary = new Dictionary<int, T>();
            this._nullObject = nullObject;
        }

        public Dictionary<int, T> ObjctDictionary { get; private set; }

        public void AddValue(int index, T obj)
        {
            if (this.ObjctDictionary.ContainsKey(index))
            {
                this.ObjctDictionary[index] = obj;
            }
            else
            {
                this.ObjctDictionary.Add(index, obj);
            }
        }

        public T GetValue(int index)
        {
            if (this.ObjctDictionary.ContainsKey(index))
            {
                return this.ObjctDictionary[index];
            }
            else
            {
                // Because a missing key returns the fallback, a caller cannot tell an absent key
                // from one stored with that same value.
                return this._nullObject;
            }
        }

        public void DestroyValue(int index)
        {
            if (this.ObjctDictionary.ContainsKey(index))
            {
                this.ObjctDictionary.Remove(index);
            }
        }

        public void DestroyAll()
        {
            this.ObjctDictionary.Clear();
        }

        private T _nullObject;
    }
}
