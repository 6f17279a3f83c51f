/*
 * Lets a binding load its prefab from a resource path made of a folder prefix plus the type's
 * ToString name; for example, type A.B gives Prefabs/Scripts/A.B.
 */
using UnityEngine;
using Zenject;


public static class FromBinderNonGenericExtension 
{
    public static NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder FromComponentInNewPrefabResource<T>(this FromBinder binder, 
        string pathToPrefabs = "Prefabs/Scripts/")
    {
        return binder.FromComponentInNewPrefabResource(GetPathByType<T>(pathToPrefabs));
    }

    private static string GetPathByType<T>(string pathToPrefabs = "Prefabs/Scripts/")
    {
        return pathToPrefabs + typeof(T).ToString();
    }
}
