using System.Collections.Generic;
using UnityEngine.Events;

namespace Solleren.UI
{
    /// <summary>
    /// A small stack of reusable objects. Get hands out a pooled object, or a new one when the
    /// pool is empty; Release puts an object back for the next Get.
    /// </summary>
    internal class ObjectPool<T> where T : new()
    {
        private readonly Stack<T> m_Stack = new Stack<T>();
        private readonly UnityAction<T> m_ActionOnGet;
        private readonly UnityAction<T> m_ActionOnRelease;

        /// <summary>
        /// Either action may be null. actionOnGet runs on every object handed out, actionOnRelease
        /// on every object put back.
        /// </summary>
        public ObjectPool(UnityAction<T> actionOnGet, UnityAction<T> actionOnRelease)
        {
            m_ActionOnGet = actionOnGet;
            m_ActionOnRelease = actionOnRelease;
        }

        public T Get()
        {
            T element = m_Stack.Count == 0 ? new T() : m_Stack.Pop();
            if (m_ActionOnGet != null)
                m_ActionOnGet(element);
            return element;
        }

        public void Release(T element)
        {
            if (m_ActionOnRelease != null)
                m_ActionOnRelease(element);
            m_Stack.Push(element);
        }
    }
}
