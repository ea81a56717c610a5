/*
 * Reuses tap effect objects. ShowTap takes an inactive one from the list, or instantiates a new
 * one, then moves it to the location and activates it. ReturnTap deactivates one and puts it back.
 */
using System.Collections.Generic;
using PrireLio;
using UnityEngine;

public class TapPool : Singleton<TapPool>
{
    public GameObject TapGO;

    private List<GameObject> Taps = new List<GameObject>();

    public void ShowTap(Vector3 location)
    {
        GameObject tap;
        if (Taps.Count > 0)
        {
            tap = Taps[0];
            Taps.RemoveAt(0);
        }
        else
        {
            tap = Instantiate(TapGO, location, Quaternion.identity);
        }

        // Position is set again because reused taps keep their last location.
        tap.transform.position = location;
        tap.SetActive(true);
    }

    public void ReturnTap(GameObject tap)
    {
        tap.SetActive(false);
        Taps.Add(tap);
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
}
