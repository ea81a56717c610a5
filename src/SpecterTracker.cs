/*
 * Keeps the enabled specters with their collider boxes and kills every specter whose box is
 * touched by a segment passed to CheckCollision. Removal is deferred: RemoveSpecter only queues a
 * specter, and Update drops queued ones from the dictionary. This lets Die, which calls
 * RemoveSpecter, run while CheckCollision is still enumerating the dictionary, which would
 * otherwise throw.
 */
using System.Collections.Generic;
using PrireLio;
using UnityEngine;

public class SpecterTracker : Singleton<SpecterTracker>
{
    private Dictionary<SpecterScript, Rect> _specters = new Dictionary<SpecterScript, Rect>();
    List<SpecterScript> _removeList = new List<SpecterScript>();


    public void AddSpecter(SpecterScript specter)
    {
        // The rect holds the collider's offset and size, not a world position; the transform
        // position is added at test time. Re-adding a specter overwrites its rect.
        var rect = new Rect(specter.Collider.offset.x, specter.Collider.offset.y, specter.Collider.size.x, specter.Collider.size.y);

        if (_specters.ContainsKey(specter))
        {
            _specters[specter] = rect;
        }
        else
        {
            _specters.Add(specter, rect);
        }
    }

    public void RemoveSpecter(SpecterScript specter)
    {
        if (_removeList != null)
        {
            _removeList.Add(specter);
        }
    }

    public void CheckCollision(Vector3 startPoint, Vector3 endPoint)
    {
        var enumerator = _specters.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var specter = enumerator.Current.Key;

            // Queued specters are skipped so one already dying is not killed again in the same
            // frame.
            if (_removeList.Contains(specter))
            {
                continue;
            }

            var rect = enumerator.Current.Value;
            if (CheckCollision(specter, rect, startPoint, endPoint))
            {
                specter.Die();
            }
        }
    }

    public override void Begin()
    {
    }

    public override void End()
    {
    }

    public override void OnCreate()
    {
    }

    void Update()
    {
        for (var i = 0; i < _removeList.Count; ++i)
        {
            if (_specters.ContainsKey(_removeList[i]))
            {
                _specters.Remove(_removeList[i]);
            }
        }

        _removeList.Clear();
    }

    /// <summary>
    /// Rejects the segment only when both endpoints lie beyond the same edge, so a hit means the
    /// segment's bounding box overlaps the box. A specter at (0,0) with offset (0,0.5) and size
    /// (1,2) spans y -0.5 to 1.5, so a segment from y 2 to y 3 lies above it and misses.
    /// </summary>
    bool CheckCollision(SpecterScript specter, Rect rect, Vector3 startPoint, Vector3 endPoint)
    {
        var center = specter.transform.position;

        var specterBot = center.y + rect.y - rect.height / 2;
        var specterTop = center.y + rect.y + rect.height / 2;
        if ((startPoint.y < specterBot && endPoint.y < specterBot) || (startPoint.y > specterTop && endPoint.y > specterTop))
        {
            return false;
        }

        var specterLeft = center.x + rect.x - rect.width / 2;
        var specterRight = center.x + rect.x + rect.width / 2;
        if ((startPoint.x < specterLeft && endPoint.x < specterLeft) || (startPoint.x > specterRight && endPoint.x > specterRight))
        {
            return false;
        }

        return true;
    }
}
