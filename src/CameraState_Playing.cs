/*
 * Sets up the camera during play: it follows the player's focus point and sets the zoom from the
 * longest straight run of tiles on the current floor. On entering the state it moves the camera to
 * a fixed depth behind the player and subscribes to the floor and gesture events; on exit it
 * unsubscribes. Each new floor recomputes the tile bounds and the lane length. The zoom is then
 * pushed again from that length every Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CameraState_Playing : CameraState
{
    /// <summary>
    /// There is one width range per orientation, and ZoomBounds picks the active one through
    /// IsLandscape, so each range keeps its own value.
    /// </summary>
    public MinMaxEventFloat PortraitBoundWidthRange = new MinMaxEventFloat(10, 40, 10);
    public MinMaxEventFloat LandScapeBoundWidthRange = new MinMaxEventFloat(10, 40, 10);

    public float CameraDistanceFromPlayer = 100.0f;

    [Range(0.01f, 2f)] public float WidthScale = 1.0f;

    /// <summary>
    /// This counts the tiles in the longest unbroken row or column of the current floor. Only
    /// UpdateFloorBounds writes it, but Update reads it on every call.
    /// </summary>
    public int LongestLaneDistance;

    /// <summary>
    /// GetBounds fills these from tile positions. TopBounds ends up holding the smallest y and
    /// BottomBounds the largest.
    /// </summary>
    [Header("Floor Bounds (portrait)")] 
    public float LeftBounds;
    public float RightBounds;
    public float TopBounds;
    public float BottomBounds;

    public MinMaxEventFloat ZoomBounds => IsLandscape ? LandScapeBoundWidthRange : PortraitBoundWidthRange;

    private void Instance_OnNewFloorReached(FloorInfo floor)
    {
        UpdateFloorBounds();
    }

    public override void OnStateEnter()
    {
        UpdateCameraPosition();
        // These subscriptions are mirrored in OnStateExit. Without that, every re-entry would add
        // another handler and each event would run it again.
        Singleton<FloorController>.Instance.OnNewFloorReached += Instance_OnNewFloorReached;
        Singleton<SwipeInput>.Instance.OnTwoFingerEventGesture += OnTwoFingerEventGesture;
        // This runs on entry as well as on the event, because the current floor may already exist
        // before any new-floor event fires.
        UpdateFloorBounds();
        base.OnStateEnter();
    }

    public override void OnStateExit()
    {
        Singleton<FloorController>.Instance.OnNewFloorReached -= Instance_OnNewFloorReached;
        Singleton<SwipeInput>.Instance.OnTwoFingerEventGesture -= OnTwoFingerEventGesture;
        base.OnStateExit();
    }
    
    
    private void OnTwoFingerEventGesture(Vector3 centerDelta, float distanceDelta)
    {
        if (!Active)
            return;
    }

    public override void StateUpdate()
    {
        UpdateTracking();
        base.StateUpdate();
    }


    public override void UpdateFloorBounds()
    {
        FloorInfo floor = Singleton<FloorController>.Instance.CurrentFloor;
        if (floor == null)
            return;

        GetBounds(floor, out LeftBounds, out TopBounds, out RightBounds, out BottomBounds);
        LongestLaneDistance = GetLongestLane(floor).Count;

        // The lane length is scaled into a zoom width. For example, 10 tiles with WidthScale 1
        // gives 34.1949, which falls inside the default 10 to 40 range.
        float width = (LongestLaneDistance * 3.41949f) * WidthScale;
        ZoomBounds.value = width;

        Zoom.SetToPercent(ZoomBounds.percentage);
    }

    private void Update()
    {
        // The same width is recomputed on every call, so changes to WidthScale or a switch of
        // orientation take effect without waiting for a new floor.
        float width = (LongestLaneDistance * 3.41949f) * WidthScale;
        ZoomBounds.value = width;

        Zoom.SetToPercent(ZoomBounds.percentage);
    }

    protected void UpdateTracking()
    {
        // When there is no focus position, such as when no player exists, the camera is left where
        // it is.
        Vector3? focusPosition = GetFocusPosition();
        if (focusPosition != null)
            TrackPosition(focusPosition.Value);
    }

    public virtual Vector3? GetFocusPosition()
    {
        if (GameInfo.Player == null)
            return null;
        return GameInfo.Player.CameraFocusPosition;
    }

    public void UpdateCameraPosition()
    {
        if (GameInfo.Player == null)
            return;
        Vector3 playerPosition = GameInfo.Player.ActorPosition;
        Vector3 cameraPosition = Camera.transform.position;
        // Only depth changes here and x and y stay put. For example, a player at z 0 with a
        // distance of 100 puts the camera at z -100.
        Vector3 newPosition = new Vector3(cameraPosition.x, cameraPosition.y, playerPosition.z - CameraDistanceFromPlayer);
        Camera.transform.position = newPosition;
    }

    private void DrawBounds(float left, float right, float top, float bottom, Color color)
    {
        Vector3 topLeft = new Vector3(left, top);
        Vector3 topRight = new Vector3(right, top);

        Vector3 bottomLeft = new Vector3(left, bottom);
        Vector3 bottomRight = new Vector3(right, bottom);

        Debug.DrawLine(topLeft, topRight, color);
        Debug.DrawLine(topRight, bottomRight, color);
        Debug.DrawLine(bottomRight, bottomLeft, color);
        Debug.DrawLine(bottomLeft, topLeft, color);
    }

    private void GetBounds(FloorInfo floor, out float left, out float top, out float right, out float bottom)
    {
        GetBounds(floor.Tiles, out left, out top, out right, out bottom);
        return;
    }

    /// <summary>
    /// This finds the extent of the tiles by taking the smallest and largest x and y over every
    /// tile that is present and not broken.
    /// </summary>
    private void GetBounds(TileBase[] tiles, out float left, out float top, out float right, out float bottom)
    {
        left = float.MaxValue;
        top = float.MaxValue;
        right = float.MinValue;
        // If the array is null, or every tile is null or broken, the sentinel values come back
        // unchanged, with left and top larger than right and bottom.
        bottom = float.MinValue;
        if (tiles == null)
            return;
        
        for (int i = 0; i < tiles.Length; i++)
        {
            TileBase tile = tiles[i];
            if (tile == null) continue;
            if (tile.Broken) continue;
            
            float x = tile.transform.position.x;
            float y = tile.transform.position.y;

            if (x < left) { left = x; }

            if (x > right) { right = x; }

            if (y > bottom) { bottom = y; }

            if (y < top) { top = y; }
        }
    }
    
    /// <summary>
    /// This scans every row and then every column, splitting runs wherever a grid cell has no tile,
    /// and returns a copy of the longest run. A run replaces the best only when it is strictly
    /// longer, so the first one found wins a tie. Broken tiles still count here, unlike in
    /// GetBounds. A grid with no tiles returns an empty list, which gives a width of 0.
    /// </summary>
    private List<TileBase> GetLongestLane(FloorInfo floor)
    {
        Grid grid = floor.Grid;
        List<TileBase> lane = new List<TileBase>();
        for (int r = 0; r < grid.Rows; r++)
        {
            List<TileBase> curLane = new List<TileBase>();
            for (int c = 0; c < grid.Columns; c++)
            {
                TileBase tile = grid[r,c].Tile;
                if (tile == null)
                {
                    //end of a row, lets see if we should update the max lengths
                    if (curLane.Any() && curLane.Count > lane.Count)
                    {
                        lane = new List<TileBase>(curLane);
                    }
                    curLane = new List<TileBase>();
                    continue;
                }
                //this tile extends the current row
                curLane.Add(tile);
            }
            // A run that reaches the edge of the grid never meets a null cell, so it has to be
            // checked here.
            if (curLane.Any() && curLane.Count > lane.Count)
            {
                lane = new List<TileBase>(curLane);
                curLane = new List<TileBase>();
            }
        }
        // The columns are scanned the same way, and they compete against the best row run.
        for (int c = 0; c < grid.Columns; c++)
        {
            List<TileBase> curLane = new List<TileBase>();
            for (int r = 0; r < grid.Rows; r++)
            {
                TileBase tile = grid[r,c].Tile;
                if (tile == null)
                {
                    //end of a row, lets see if we should update the max lengths
                    if (curLane.Any() && curLane.Count > lane.Count)
                    {
                        lane = new List<TileBase>(curLane);
                    }
                    curLane = new List<TileBase>();
                    continue;
                }
                //this tile extends the current row
                curLane.Add(tile);
            }
            if (curLane.Any() && curLane.Count > lane.Count)
            {
                lane = new List<TileBase>(curLane);
                curLane = new List<TileBase>();
            }
        }
        return lane;
    }
}
