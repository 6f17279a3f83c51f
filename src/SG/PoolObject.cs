/*
 * Holds a pool name and a pooled flag as plain fields, with no logic of its own.
 */
using UnityEngine;

namespace SG
{
    [DisallowMultipleComponent]
    [AddComponentMenu("")]
    public class PoolObject : MonoBehaviour
    {
        public string poolName;
        public bool isPooled;
    }
}
