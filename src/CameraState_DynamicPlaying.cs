using System.Linq;
using UnityEngine;

/// <summary>
/// The main camera state while playing the level, cellblock and tower.
/// </summary>
public class CameraState_DynamicPlaying : CameraState
{
    public override float RestingZoomAmount { get { return GetZoomValue(); } }
    private bool m_ShouldUpdateCameraFocusTargets = true;
    public MinMaxEventFloat CameraZoom = new MinMaxEventFloat(20, 40, 20);
    public MinMaxEventFloat BoundWidthRange = new MinMaxEventFloat(10, 40, 10);

    //ShouldUpdateZoom has been overrided as GetZoomPercentage wont update as we are not moving awway from our player 
    //when we should be
    private bool m_ShouldUpdateZoom;

    public float TopPadding, BottomPadding, LeftPadding, RightPadding;

    //Viewport bounds
    [Header("Floor Bounds")]
    public float LeftBounds;
    public float RightBounds;
    public float TopBounds;
    public float BottomBounds;
    public int TraceCount = 2;

    [Header("Player Movement Bounds")]
    public float MovementLeftBounds;
    public float MovementRightBounds;
    public float MovementTopBounds;
    public float MovementBottomBounds;

    public Vector3 Center;

    public void Start()
    {
        MessageController.StartListening("CameraFocusSpawned", ShouldUpdate);
        MessageController.StartListening("CameraFocusDestroyed", ShouldUpdate);
        CameraZoom.OnValueChangeTo += OnZoomAmountChanged;
        BoundWidthRange.OnValueChanged += OnMovementBoundsWidthChanged;
        Singleton<FloorController>.Instance.OnNewFloorReached += Instance_OnNewFloorReached;
    }

    private void Instance_OnNewFloorReached(FloorInfo floor)
    {
        UpdateFloorBounds();
    }

    void OnZoomAmountChanged(float zoomAmount)
    {
        m_ShouldUpdateZoom = true;
    }

    /// <summary>
    /// When the width range has changed we need to update the zoom ammount
    /// so it zooms out nicely
    /// </summary>
    private void OnMovementBoundsWidthChanged()
    {
        CameraZoom.SetToPercent(BoundWidthRange.percentage);
    }

    public override void OnStateEnter()
    {
        UpdateFloorBounds();
        base.OnStateEnter();
    }

    public override void OnStateExit()
    {
        base.OnStateExit();
    }

    public override void StateUpdate()
    {
        UpdateFloorBounds();
        TrackPlayer();

        if (ShouldUpdateZoom)
        {
            float xDist = (RightBounds - LeftBounds);

            BoundWidthRange.value = xDist;
        }

        if (m_ShouldUpdateZoom)
        {
            ChangeZoom(GetZoomValue());
            m_ShouldUpdateZoom = false;
        }
    }

    // Update the viewport bounds based upon the current floor.
    public override void UpdateFloorBounds()
    {
        FloorInfo currentFloor = Singleton<FloorController>.Instance.CurrentFloor;

        if (currentFloor == null)
            return;

        IOccupiable playersPositioning = GameInfo.Player.DominateSpace;

        if (playersPositioning == null)
        {
            return;
        }

        GetBounds(playersPositioning, out LeftBounds, out TopBounds, out RightBounds, out BottomBounds);

        DrawBounds(LeftBounds, RightBounds, TopBounds, BottomBounds, Color.blue);

        var centerX = (RightBounds + LeftBounds) / 2;
        var centerY = (TopBounds + BottomBounds) / 2;
        Center = new Vector2(centerX, centerY);

        DrawBounds(Center.x + 2, Center.x - 2, Center.y + 2, Center.y - 2, Color.blue);
    }

    //Gets around issue where i cant mass subscribe unsubscribe due to report limitations
    //SINCE UNITY HAS MSG PASSER IT WOULD BE DOABLE FOR EVENTS HOWEVER UNITY ON MSG
    //IS MOST LIKELY SIGNIFICIENTLY SLOWER
    private void ShouldUpdate(object[] args)
    {
        m_ShouldUpdateCameraFocusTargets = true;
    }

    /// <summary>
    /// Smooth tracks the player, so it meets its track point, for the duration given.
    /// </summary>
    private void TrackPlayer()
    {
        if (GameInfo.Player != null)
        {
            TrackPosition(Center);
        }
    }

    /// <summary>
    /// Draw the debug lines of the bounds.
    /// </summary>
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
        GetBounds(floor.Grid.Cells, out left, out top, out right, out bottom);
    }

    private void GetBounds(Cell[] cells, out float left, out float top, out float right, out float bottom)
    {
        left = float.MaxValue;
        top = float.MaxValue;
        right = float.MinValue;
        bottom = float.MinValue;

        if (cells == null)
        {
            return;
        }

        for (var i = 0; i < cells.Length; i++)
        {
            var cell = cells[i];
            if (cell == null) continue;
            var xPos = cell.transform.position.x;
            var yPos = cell.transform.position.y;

            if (xPos < left)
            {
                left = xPos;
            }

            if (xPos > right)
            {
                right = xPos;
            }

            if (yPos > bottom)
            {
                bottom = yPos;
            }

            if (yPos < top)
            {
                top = yPos;
            }
        }
    }

    private void GetBounds(IOccupiable tile, out float left, out float top, out float right, out float bottom)
    {
        var tiles = new System.Collections.Generic.List<IOccupiable>();
        GetTraceSpaces(tile, TraceCount, tiles, false);

        left = float.MaxValue;
        top = float.MaxValue;
        right = float.MinValue;
        bottom = float.MinValue;

        if (tiles.Any() == false)
            return;

        for (var i = 0; i < tiles.Count; i++)
        {
            var occupiable = tiles[i];
            if (occupiable == null) continue;
            var xPos = occupiable.transform.position.x;
            var yPos = occupiable.transform.position.y;

            if (xPos < left)
                left = xPos;

            if (xPos > right)
                right = xPos;

            if (yPos > bottom)
                bottom = yPos;

            if (yPos < top)
                top = yPos;
        }

        top = top - TopPadding;
        bottom = bottom + BottomPadding;
        left = left - LeftPadding;
        right = right + RightPadding;
    }

    /// <summary>
    /// Given a tile, get all of the tiles around it within the specified step. You typically call this and
    /// pass in 0 for step, to get all tiles to the right and left of the player position.
    /// Call with an empty collection and the collection will be populated with all discovered tiles around the tile.
    /// </summary>
    /// <param name="start"> The starting point to trace from. </param>
    /// <param name="step"> How many tiles from the start should be returned. </param>
    /// <param name="collection"> An empty collection to be filled with discovered tiles. </param>
    /// <param name="traceBlockedByActors"> True to continue even when encountering enemies and boulders. </param>
    public void GetTraceSpaces(IOccupiable start, int step, System.Collections.Generic.List<IOccupiable> collection, bool traceBlockedByActors)
    {
        if (step < 0)
        {
            return;
        }

        var xNegDiagonal = scan(start, Direction.NorthWest, traceBlockedByActors);
        if (!collection.Contains(xNegDiagonal))
        {
            collection.Add(xNegDiagonal);
            GetTraceSpaces(xNegDiagonal, step - 1, collection, true);
        }
        var xPosDiagonal = scan(start, Direction.NorthEast, traceBlockedByActors);
        if (!collection.Contains(xPosDiagonal))
        {
            collection.Add(xPosDiagonal);
            GetTraceSpaces(xPosDiagonal, step - 1, collection, true);
        }
        var southNegDiagonal = scan(start, Direction.SouthWest, traceBlockedByActors);
        if (!collection.Contains(southNegDiagonal))
        {
            collection.Add(southNegDiagonal);
            GetTraceSpaces(southNegDiagonal, step - 1, collection, true);
        }
        var southPosDiagonal = scan(start, Direction.SouthEast, traceBlockedByActors);
        if (!collection.Contains(southPosDiagonal))
        {
            collection.Add(southPosDiagonal);
            GetTraceSpaces(southPosDiagonal, step - 1, collection, true);
        }
    }

    private IOccupiable scan(IOccupiable start, Direction direction, bool traceBlockedByActors)
    {
        var tileHitInfo = start.Trace(direction, true, 100, !traceBlockedByActors);
        if (tileHitInfo.HitSpaces.Any() == false)
        {
            return start;
        }


        //Return the last tile hit, because this is the allowed tile
        return tileHitInfo.HitSpaces.Last();
    }

    private void GetExtreamFocusTargets(CameraFocus[] focusTargets, out CameraFocus leftMost, out CameraFocus rightmost, out CameraFocus topMost, out CameraFocus bottomMost)
    {
        leftMost = null;
        rightmost = null;
        topMost = null;
        bottomMost = null;

        foreach (var focus in focusTargets)
        {
            if (leftMost == null || focus.transform.position.x < leftMost.transform.position.x)
                leftMost = focus;

            if (rightmost == null || focus.transform.position.x > rightmost.transform.position.x)
                rightmost = focus;

            if (topMost == null || focus.transform.position.y > topMost.transform.position.y)
                topMost = focus;

            if (bottomMost == null || focus.transform.position.y < bottomMost.transform.position.y)
                bottomMost = focus;
        }
    }
}
