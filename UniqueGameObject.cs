/*
 * On Awake, destroys a GameObject if its key is already in a static set shared by all instances.
 * The key falls back to the object's name when empty. If the key is new, it is added to the set.
 */
using System.Collections.Generic;
using UnityEngine;

//finds duplicate prefabs
public class UniqueGameObject : MonoBehaviour {

    public string uniqueItemKey;
    protected static HashSet<string> items = new HashSet<string>();
    public void Awake () {
        if (string.IsNullOrEmpty(uniqueItemKey))
            uniqueItemKey = name;
    
        if (items.Contains(uniqueItemKey))
            Destroy(gameObject);
        else
            items.Add(uniqueItemKey);
    }
}
