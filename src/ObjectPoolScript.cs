using UnityEngine;
using System.Collections.Generic;

public class ObjectPoolScript : MonoBehaviour
{
  public GameObject prefab;

  public int poolSize = 5;

  List<GameObject> freeObjects = new List<GameObject>();

  List<GameObject> activeObjects = new List<GameObject>();

  void Awake()
  {
    for (int i = 0; i < poolSize; i++)
      freeObjects.Add(CreateObject());
  }

  GameObject CreateObject()
  {
    GameObject obj = Instantiate(prefab);
    obj.SetActive(false);
    obj.transform.SetParent(transform, false);
    return obj;
  }

  /// <summary>
  /// Null when every object is in use, unless grow makes one more.
  /// </summary>
  public GameObject GetFreeObject(bool grow)
  {
    if (freeObjects.Count == 0)
    {
      if (!grow)
        return null;

      freeObjects.Add(CreateObject());
    }

    GameObject obj = freeObjects[freeObjects.Count - 1];
    freeObjects.RemoveAt(freeObjects.Count - 1);
    activeObjects.Add(obj);
    obj.SetActive(true);
    return obj;
  }

  public void ReleaseObject(GameObject obj)
  {
    if (activeObjects.Remove(obj))
    {
      obj.SetActive(false);
      freeObjects.Add(obj);
    }
  }

  public void ReleaseAllObjects()
  {
    for (int i = activeObjects.Count - 1; i >= 0; i--)
      ReleaseObject(activeObjects[i]);
  }

  public List<GameObject> GetAllActiveObjectsList()
  {
    return activeObjects;
  }
}
