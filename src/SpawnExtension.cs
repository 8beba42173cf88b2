using UnityEngine;

public static class SpawnExtension
{
    /// <summary>
    /// An active copy of the prefab, where it stands. It goes away with Destroy.
    /// </summary>
    public static GameObject Spawn(this GameObject prefab)
    {
        return prefab.Spawn(prefab.transform.position);
    }

    public static GameObject Spawn(this GameObject prefab, Vector3 position)
    {
        GameObject obj = Object.Instantiate(prefab);
        obj.transform.position = position;
        obj.SetActive(true);
        return obj;
    }
}
