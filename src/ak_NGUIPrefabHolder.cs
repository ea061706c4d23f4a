/*
 * Wraps one UI GameObject found by prefab name. It first looks in the manager's prefab list and
 * otherwise loads it from Resources under "Prefabs/UI/". It connects click, drag and press events
 * from the object's colliders to virtual handlers, which subclasses override.
 */
using System;
using UnityEngine;
using jalriNor.Unity;

public class ak_NGUIPrefabHolder
{
    public static string UIPREFAB_ROOT = "Prefabs/UI/";

    public GameObject go;
    public string PrefabName;

    public ak_NGUIPrefabHolder(string prefabName)
    {
        this.PrefabName = prefabName;
        // Init is virtual and is called from this constructor, so a subclass's Init override runs
        // before that subclass's constructor body.
        Init();
    }

    public virtual void Destroy()
    {
        if (go != null)
        {
            GameObject.Destroy(go);
        }
    }

    public virtual void Init()
    {
        if (!string.IsNullOrEmpty(PrefabName))
        {
            if (go == null)
            {
                // An object found in the manager's list is used as it is, without being
                // instantiated.
                go = SingletonScript<ak_NGUIManager>.Instance.GetPrefabWithName(PrefabName);
                if (go == null)
                {
                    go = UnityEngine.Object.Instantiate(Resources.Load(UIPREFAB_ROOT + PrefabName)) as GameObject;
                    // The "(Clone)" suffix is removed so that name-based lookups and click
                    // switches match the prefab name.
                    go.name = go.name.Replace("(Clone)", string.Empty);
                }
            }

            // Only active collider children are found. Each Init call subscribes again, so a
            // second call would deliver each event twice.
            var colliders = go.GetComponentsInChildren<Collider>();
            foreach (var current in colliders)
            {
                UIEventListener.Get(current.gameObject).onClick += this.OnClick;
                UIEventListener.Get(current.gameObject).onDrag += this.OnDrag;
                UIEventListener.Get(current.gameObject).onPress += this.OnPress;
            }
        }
    }

    public virtual GameObject GetGameObject(string path) {
        // Path is relative to go. A path that does not exist makes Find return null, and the call
        // throws.
        return go.transform.Find(path).gameObject;
    }

    public virtual T GetComponent<T>(string path) where T : UnityEngine.Component {
        return go.transform.Find(path).GetComponent<T>();
    }

    public virtual void OnClick(GameObject go) 
    { 
    }

    public virtual void OnDrag(GameObject go, Vector2 delta) 
    { 
    }

    public virtual void OnPress(GameObject go, bool pressed) 
    { 
    }
}
