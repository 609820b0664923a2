/*
 * Pairs any object with a fixed display string: ToString yields the string, and StoredObject
 * returns the object.
 */
using System;

namespace FimFictionConverter.UI
{
    public class ComboBoxItem<T>
    {
        private T m_obj;
        private String m_value;

        public ComboBoxItem(T obj, String value)
        {
            m_obj = obj;
            m_value = value;
        }

        public T StoredObject { get { return m_obj; } }

        /// <summary>
        /// Returns the text passed to the constructor, not a description of the stored object.
        /// </summary>
        public override string ToString()
        {
            return m_value;
        }
    }
}
