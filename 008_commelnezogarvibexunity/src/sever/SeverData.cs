/*
 * Carries the scene to return to and an optional object to pass along with it; Set fills both and
 * returns the same instance.
 */
using System;

namespace com.melnezo.garvibex.unity.sever
{
    public class SeverData
    {
        public SeverData()
        {
        }
        public String PreviousScens { get; private set; }
        public Object Obj { get; private set; }

        public SeverData Set(String previousScens, object obj = null)
        {
            this.PreviousScens = previousScens;
            this.Obj = obj;
            return this;
        }
    }
}
