/*
 * Event arguments that carry one or two values of any type. The constructor sets them, and the
 * public fields can still be changed afterwards.
 */
using System;

namespace Extensions
{
    public class EventArgsGeneric<T> : EventArgs
    {
        public T SomeObject;

        public EventArgsGeneric(T someObject)
        {
            SomeObject = someObject;
        }
    }

    public class EventArgsGeneric<T1, T2> : EventArgs
    {
        public T1 SomeFirstObject;
        public T2 SomeSecondObject;

        public EventArgsGeneric(T1 someFirstObject, T2 someSecondObject)
        {
            SomeFirstObject = someFirstObject;
            SomeSecondObject = someSecondObject;
        }
    }
}
