/*
 * Binds T to an active instance found in the loaded scenes, or else to one instance created
 * non-lazily from the prefab resource named by pathToPrefabs plus T's type name.
 */
using Zenject;
using UnityEngine;

public static class DiContainerExtensions 
{
    public static void BindFromSceneOrPrefab<T>(this DiContainer container, 
        string pathToPrefabs = "Prefabs/Scripts/") where T : MonoBehaviour
    {
        T instance = GameObject.FindObjectOfType<T>();

        if (instance == null)
        {
            container
                .BindInterfacesAndSelfTo<T>()
                .FromComponentInNewPrefabResource<T>(pathToPrefabs)
                .AsSingle()
                .NonLazy();
        }
        else
        {
            container.BindInterfacesAndSelfTo<T>().FromInstance(instance);
        }
    }
}
