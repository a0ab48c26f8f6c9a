using UnityEngine;

/// <summary>
/// The abstract base of camera states.
/// </summary>
public abstract class CameraState : MonoBehaviour
{
    public bool IsLandscape { get { return Camera.main.aspect > 1.0f; } }

    /// <summary>
    /// How far away the minimum distance the camera can go, based upon distance
    /// from its focus point.
    /// </summary>
    public float DefaultZ = -100;

    /// <summary>
    /// The min-max zoom related to portrait aspect ratio. This is 3:4 and used for
    /// high iphones.
    /// </summary>
    public MinMaxFloat ZoomPortrait = new MinMaxFloat(20, 40, 20);

    /// <summary>
    /// The min-max zoom related to landscape aspect ratio, this is 16:9.
    /// </summary>
    public MinMaxFloat ZoomLandscape = new MinMaxFloat(10, 25, 10);

    /// <summary>
    /// The active zoom. This is based upon the current aspect ratio.
    /// </summary>
    public MinMaxFloat Zoom { get { return IsLandscape ? ZoomLandscape : ZoomPortrait; } }

    /// <summary>
    /// As described in the class, this is a boundry for how fast the camera follows the player
    /// within this boundry it will remain untouched, outside a lerp will be applied.
    /// </summary>
    private float xRightMargin = 1;

    /// <summary>
    /// @see xRightMargin
    /// </summary>
    private float yMargin = 1;

    public float xSmooth = 8;
    public float ySmooth = 8;

    public bool ShouldUpdateZoom = true;
    public float ZoomSpeed = 6;

    /// <summary>
    /// Straight forward zoom amount to use as default.
    /// </summary>
    public virtual float RestingZoomAmount { get { return 20; } }

    public Bounds Bounds;
    public bool Active;

    public Camera Camera;

    /// <summary>
    /// A Pan offset that is applied.
    /// </summary>
    public static Vector3 GlobalPanOffset = Vector3.zero;
    public float ZoomOffset;
    public Vector3 Offset;


    public virtual void Awake()
    {
        Camera = Camera.main;
    }

    public virtual void OnStateEnter()
    {
        Active = true;
    }

    public virtual void OnStateExit()
    {
        Active = false;
    }

    public virtual void StateUpdate()
    {
        UpdateZoom();
    }

    #region General Utilities

    /// <summary>
    /// Changes the zoom
    /// </summary>
    /// <param name="zoomAmount"></param>
    public void ChangeZoom(float zoomAmount)
    {
        Zoom.value = zoomAmount;
    }

    /// <summary>
    /// Set the percentage of the zoom min/max values.
    /// </summary>
    /// <param name="percent"></param>
    public void SetZoomPercentage(float percent)
    {
        Zoom.SetToPercent(percent);
    }

    /// <summary>
    /// Get the percentage of the zoom min/max values.
    /// </summary>
    protected float GetZoomPercent()
    {
        return Zoom.percentage;
    }

    /// <summary>
    /// Get the camera zoom value that should be smoothy applied in Update.
    /// </summary>
    /// <returns></returns>
    protected float GetZoomValue()
    {
        // Special case for the battle.
        if (CameraStateController.Instance.OverrideMaxZoom)
        {
            float MaxForThisBoss = CameraStateController.Instance.MaxZoom;
            return Mathf.Lerp(Zoom.min, MaxForThisBoss, GetZoomPercent()) + ZoomOffset;
        }

        return Zoom.value + ZoomOffset;
    }

    /// <summary>
    /// Set the camera orthographic size based on the zoom preference.
    /// </summary>
    protected void UpdateZoom()
    {
        if (ShouldUpdateZoom && !CameraStateController.Instance.OverrideZoom)
        {
            Camera.orthographicSize = Mathf.Lerp(Camera.orthographicSize, GetZoomValue(), Time.deltaTime * ZoomSpeed);
        }

    }

    /// <summary>
    /// Is the passes in value greater than the magic number from the target.
    /// </summary>
    /// <param name="target"> The target valus to check against</param>
    /// <returns></returns>
    protected bool CheckXMargin(Vector3 target)
    {
        return Mathf.Abs(transform.position.x - target.x) > xRightMargin;
    }

    /// <summary>
    /// Is the passes in value greater than the magic number from the target.
    /// </summary>
    /// <param name="target"> The target valus to check against</param>
    /// <returns></returns>
    protected bool CheckYMargin(Vector3 target)
    {
        return Mathf.Abs(transform.position.y - target.y) > yMargin;
    }

    /// <summary>
    /// Smooth tracking of a vector 3 point, if the point lies within its box area
    /// it wont be moved othwise it will track it.
    /// </summary>
    /// <param name="target"></param>
    protected void TrackPosition(Vector3 target)
    {
        target += Offset;

        float targetX = transform.position.x;
        float targetY = transform.position.y;

        if (CheckXMargin(target))
        {
            targetX = Mathf.Lerp(transform.position.x, target.x, xSmooth * Time.deltaTime);
        }

        if (CheckYMargin(target))
        {
            targetY = Mathf.Lerp(transform.position.y, target.y, ySmooth * Time.deltaTime);
        }

        Vector3 lerpTo = new Vector3(targetX, targetY);

        MoveCamera(lerpTo);
    }

    /// <summary>
    /// Move the camera to a vector 3 position
    /// </summary>
    /// <param name="target">The target position to move to</param>
    protected void MoveCamera(Vector3 target)
    {
        target.z = DefaultZ;
        transform.position = target;
    }

    /// <summary>
    /// Updates the bounds of the current active floor.
    /// </summary>
    public virtual void UpdateFloorBounds()
    {
        FloorInfo CurrentFloor = Singleton<FloorController>.Instance.CurrentFloor;

        if (CurrentFloor == null)
            return;

        Bounds = GetBounds(CurrentFloor);
    }

    /// <summary>
    /// Iterates all the floors on the tiles and bounds it together to get a nice view of the current floor.
    /// </summary>
    /// <param name="floor"> The current floor to get the floor from. </param>
    /// <returns>The playable are of the floor</returns>
    protected virtual Bounds GetBounds(FloorInfo floor)
    {
        var tiles = floor.Tiles;

        Bounds retBounds = new Bounds(floor.transform.position, Vector3.one);

        foreach (TileBase tile in tiles)
        {
            retBounds.Encapsulate(tile.StandPosition);
        }

        return retBounds;
    }

    /// <summary>
    /// Draw the bounds of the current floor.
    /// </summary>
    protected void DrawBounds()
    {
        float left = Bounds.center.x - Bounds.extents.x;
        float right = Bounds.center.x + Bounds.extents.x;
        float top = Bounds.center.y + Bounds.extents.y;
        float bottom = Bounds.center.y - Bounds.extents.y;

        Vector3 lt = new Vector3(left, top);
        Vector3 rt = new Vector3(right, top);
        Vector3 lb = new Vector3(left, bottom);
        Vector3 rb = new Vector3(right, bottom);

        Debug.DrawLine(lt, rt, Color.green);
        Debug.DrawLine(rt, rb, Color.yellow);
        Debug.DrawLine(rb, lb, Color.blue);
        Debug.DrawLine(lb, lt, Color.red);
    }

    #endregion
}
