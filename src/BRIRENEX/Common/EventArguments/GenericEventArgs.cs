/*
 * Event data carrying one value of any type, fixed by the constructor.
 */
using System;

namespace BRIRENEX.Common.EventArguments
{
    public class GenericEventArgs<T> : EventArgs
    {
        public GenericEventArgs(T argument)
        {
            Argument = argument;
        }

        public T Argument { get; private set; }
    }
}
