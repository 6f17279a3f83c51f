/*
 * MonoBehaviour whose Dispose stops every coroutine running on it.
 */
using System;
using UnityEngine;

namespace Services
{
    public class CoroutineManager : MonoBehaviour, IDisposable
    {
        public void Dispose()
        {
            StopAllCoroutines();
        }
    }
}
