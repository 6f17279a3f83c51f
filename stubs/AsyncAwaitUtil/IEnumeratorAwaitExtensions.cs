// Stand-in for the async-await plug-in (AsyncAwaitUtil): awaiting Unity's WaitUntil and AsyncOperation.
// The awaited instruction is checked once per frame by a coroutine on a hidden runner object, and the
// continuation runs on the main thread from that coroutine.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Plugins.AsyncAwaitUtil.Source
{
    public static class IEnumeratorAwaitExtensions
    {
        public static SimpleCoroutineAwaiter GetAwaiter(this WaitUntil instruction)
        {
            var awaiter = new SimpleCoroutineAwaiter();
            AsyncCoroutineRunner.Instance.StartCoroutine(WaitFor(instruction, awaiter));
            return awaiter;
        }

        public static SimpleCoroutineAwaiter<AsyncOperation> GetAwaiter(this AsyncOperation operation)
        {
            var awaiter = new SimpleCoroutineAwaiter<AsyncOperation>();
            AsyncCoroutineRunner.Instance.StartCoroutine(WaitFor(operation, awaiter));
            return awaiter;
        }

        private static IEnumerator WaitFor(CustomYieldInstruction instruction, SimpleCoroutineAwaiter awaiter)
        {
            while (instruction.keepWaiting)
            {
                yield return null;
            }
            awaiter.Complete();
        }

        private static IEnumerator WaitFor(AsyncOperation operation, SimpleCoroutineAwaiter<AsyncOperation> awaiter)
        {
            while (!operation.isDone)
            {
                yield return null;
            }
            awaiter.Complete(operation);
        }
    }

    public class SimpleCoroutineAwaiter : INotifyCompletion
    {
        private Action m_continuation;

        public bool IsCompleted { get; private set; }

        public void GetResult()
        {
        }

        public void OnCompleted(Action continuation)
        {
            m_continuation = continuation;
        }

        internal void Complete()
        {
            IsCompleted = true;
            m_continuation?.Invoke();
        }
    }

    public class SimpleCoroutineAwaiter<T> : INotifyCompletion
    {
        private Action m_continuation;
        private T m_result;

        public bool IsCompleted { get; private set; }

        public T GetResult()
        {
            return m_result;
        }

        public void OnCompleted(Action continuation)
        {
            m_continuation = continuation;
        }

        internal void Complete(T result)
        {
            m_result = result;
            IsCompleted = true;
            m_continuation?.Invoke();
        }
    }

    // The hidden object whose coroutines wait for the awaited instructions; kept across scene loads.
    internal class AsyncCoroutineRunner : MonoBehaviour
    {
        private static AsyncCoroutineRunner s_instance;

        internal static AsyncCoroutineRunner Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new GameObject("AsyncCoroutineRunner").AddComponent<AsyncCoroutineRunner>();
                    DontDestroyOnLoad(s_instance.gameObject);
                }
                return s_instance;
            }
        }
    }
}
