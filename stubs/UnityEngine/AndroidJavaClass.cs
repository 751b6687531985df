// Stand-in for the Unity engine's Java bridge: a plain device. It records every static call and
// answers it with success and no value, unless a test sets Answer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        // Stand-in only: the calls made so far, as (class, method, arguments).
        public static readonly List<Tuple<string, string, object[]>> Calls = new List<Tuple<string, string, object[]>>();

        // Stand-in only: set by a test to answer a call with a value of its own.
        public static Func<string, object[], object> Answer;

        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Calls.Add(Tuple.Create(className, methodName, args));
            return Answer == null ? default(T) : (T)Answer(methodName, args);
        }

        public void Dispose()
        {
        }
    }
}
