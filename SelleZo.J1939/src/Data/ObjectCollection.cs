/*
 * Keeps an ordered list of arbitrary objects for COM clients, through IObjectCollection, and for
 * .NET code, through IEnumerable. Each member forwards directly to the List<object>, so its rules
 * apply unchanged, such as exceptions for out-of-range indexes and null entries being allowed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SelleZo.J1939.Data
{
    [ComVisible(true), Guid("608C3184-6CEA-4070-B185-FA59CB045A2C"),
    ClassInterface(ClassInterfaceType.None),
    ComDefaultInterface(typeof(IObjectCollection))]
    public class ObjectCollection : IObjectCollection, IEnumerable
    {
        private List<object> m_Objects = new List<object>();

        public int Count
        {
            get
            {
                return m_Objects.Count;
            }
        }

        public object this[int index]
        {
            get
            {
                return m_Objects[index];
            }
        }

        public void Add(object obj)
        {
            m_Objects.Add(obj);
        }

        public void AddRange(IEnumerable enumerable)
        {
            // Appends items one by one in enumeration order, so a partly failing enumeration
            // leaves the items already read in the list.
            foreach (object item in enumerable)
                m_Objects.Add(item);
        }

        public void Insert(int index, object obj)
        {
            m_Objects.Insert(index, obj);
        }

        public void Remove(object obj)
        {
            m_Objects.Remove(obj);
        }

        public void Clear()
        {
            m_Objects.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return m_Objects.GetEnumerator();
        }
    }
}
