/*
 * Statically batches every GameObject that carries a StaticFlag. It does this once, on the second
 * Update after Start, combining them under a new StaticRoot object and then setting IsReady.
 * Before combining it looks up a single StaticFlag. If there is none, or that flag's object is
 * already marked static, it treats batching as done and only sets IsReady. MarkStaticObjects
 * separately adds a StaticFlag to each static GameObject that lacks one; nothing in this class
 * calls it.
 */
using System.Collections.Generic;
using Imagine.Mercury;
using Imagine.Interface.Framework;
using UnityEngine;
using Zenject;

public class BatchingBuddy : MonoBehaviour, IReady
{
    #region Fields

    [Inject]
    private ILogger _logger;

    public GameObject[] KeepAlive;

    private bool _active;
    private Object[] _allTheThings;
    /// <summary>
    /// Counts Update calls; batching waits until this exceeds 1.
    /// </summary>
    private int _frameCount = 0;
    /// <summary>
    /// Set once batching has run, so Update never repeats it.
    /// </summary>
    private bool _mischiefManaged = false;

    #endregion // fields

    #region Properties

    /// <summary>
    /// Becomes true after BatchTheThings on both the skip path and the combine path.
    /// </summary>
    public bool IsReady { get; private set; }

    #endregion // properties

    #region Methods and functions

    void Start()
    {
        GetAllTheThings();
    }

    void Update()
    {
        _frameCount++;
        // The first Update returns early; batching runs when the count reaches 2 and never again.
        if (_frameCount <= 1 || _mischiefManaged)
            return;
        BatchTheThings();
        _mischiefManaged = true;
    }

    private void GetAllTheThings()
    {
        // FindObjectsOfType returns only active loaded objects, so inactive GameObjects are never
        // batched.
        _allTheThings = FindObjectsOfType(typeof (Transform));
    }

    private void BatchTheThings()
    {
        var isAlreadyTakenCareOfFlag = FindObjectOfType<StaticFlag>();
        // The decision rests on the one StaticFlag FindObjectOfType returns: if it sits on a
        // static object, nothing is combined, even if other flagged objects are not static.
        if (isAlreadyTakenCareOfFlag == null || isAlreadyTakenCareOfFlag.gameObject.isStatic)
        {
            IsReady = true;
            _logger.Debug("Looks like the batching is already taken care of. Nothing to see here folks, move along.");
            return;
        }

        // Refreshes the list cached in Start so objects created since then are included.
        GetAllTheThings();
        var staticObjects = new List<GameObject>();
        foreach (var thing in _allTheThings)
        {
            if (thing == null)
                continue;
            // The search was for Transforms, so this cast is expected to succeed; a failure is
            // only logged and skipped.
            var transform = thing as Transform;
            if (transform == null)
            {
                _logger.Error("Looks like you found a thing that doesn't have a Transform...weird.");
                continue;
            }
            var isStaticGameObject = transform.gameObject;
            isAlreadyTakenCareOfFlag = isStaticGameObject.GetComponent<StaticFlag>();
            if (isAlreadyTakenCareOfFlag != null)
            {
                staticObjects.Add(isStaticGameObject);
            }
        }

        // With no flagged objects no StaticRoot is created, but IsReady is still set below.
        if (staticObjects.Count > 0)
        {
            var staticRoot = new GameObject();
            staticRoot.name = "StaticRoot";
            // Combines the flagged objects for static batching, with StaticRoot as their batching
            // root.
            StaticBatchingUtility.Combine(staticObjects.ToArray(), staticRoot);
        }

        IsReady = true;
    }

    public void MarkStaticObjects()
    {
        var transforms = FindObjectsOfType<Transform>();
        foreach (var myTransform in transforms)
        {
            var transform = myTransform;
            if (transform == null)
            {
                _logger.Error("Looks like you found a thing that doesn't have a Transform...weird.");
                continue;
            }
            var go = transform.gameObject;
            if (go.isStatic)
            {
                // Only static objects without a flag get one, so repeated calls add no duplicate
                // components.
                var staticBit = go.GetComponent<StaticFlag>();
                if (staticBit == null)
                {
                    go.AddComponent<StaticFlag>();
                }
            }
        }
    }
    #endregion // methods and functions
}
