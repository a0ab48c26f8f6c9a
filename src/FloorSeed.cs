/*
 * Abstract base for floor seeds on an object that must also carry a Grid and a FloorInfo. Its
 * Intialize coroutine stores the pairing data, instantiates a copy of the floor plan, builds a
 * Floor from the plan, copies the plan's row and column counts, and registers itself on FloorInfo.
 * Subclasses yield on it before doing their own setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Grid))]
[RequireComponent(typeof(FloorInfo))]
public abstract class FloorSeed : MonoBehaviour
{
    public FloorPairingData FloorParingData;
    public FloorPlan FloorPlan;
    public Floor Floor;
    private int _Rows;
    private int _Columns;

    public int Rows
    {
        get
        {
            return _Rows;
        }
        protected set
        {
            _Rows = value;
        }
    }

    public int Columns
    {
        get
        {
            return _Columns;
        }
        protected set
        {
            _Columns = value;
        }
    }
    /// <summary>
    /// Both components are looked up on every access instead of being cached; the RequireComponent
    /// attributes keep them present on the object.
    /// </summary>
    protected Grid Grid => GetComponent<Grid>();
    protected FloorInfo FloorInfo => GetComponent<FloorInfo>();

    public virtual IEnumerator Intialize(FloorPairingData floorPlanData)
    {
        Debug.Log($"Initializing floor {floorPlanData.FloorPlan.name}");

        FloorParingData = floorPlanData;

        FloorPlan = Instantiate(floorPlanData.FloorPlan);

        Floor = new Floor(floorPlanData.FloorPlan);

        Rows = floorPlanData.FloorPlan.Rows;
        Columns = floorPlanData.FloorPlan.Columns;

        FloorInfo.SeedInfo = this;

        yield break;
    }
}
