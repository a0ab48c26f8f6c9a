/*
 * Keeps the camera on the player or on a floor's player spawn tile, chosen each frame by a flag
 * that StartTrackingFloor sets and StartTrackingPlayer clears. Only x is smoothed; y follows the
 * tracked point exactly and z is kept.
 */
using UnityEngine;

public class CameraFollowScript : MonoBehaviour
{
    public static CameraFollowScript Instance;

    public Transform Target;

    public float xRightMargin = 1f;
    public float yMargin = 1f;
    public float xSmooth = 8f;
    public float ySmooth = 8f;

    private bool ShouldTrackFloor = false;
    private FloorInfo TrackingFloor;

    public Transform worldTopRight;
    public Transform worldBottomLeft;

    private void Awake()
    {
        // The most recent instance to wake becomes the shared one.
        Instance = this;
    }

    public void StartTrackingFloor(FloorInfo floor)
    {
        ShouldTrackFloor = true;

        TrackingFloor = floor;
    }

    public void StartTrackingPlayer()
    {
        ShouldTrackFloor = false;
    }

    private bool CheckXMargin()
    {
        return Mathf.Abs(transform.position.x - Target.position.x) > xRightMargin;
    }

    private bool CheckYMargin()
    {
        return Mathf.Abs(transform.position.y - Target.position.y) > yMargin;
    }

    private void Update()
    {
        if(ShouldTrackFloor)
        {
            TrackPoisition(TrackingFloor.PlayerSpawnTile.transform.position);
        }
        else
        {
            TrackPlayer();
        }
        
    }

    private void TrackPlayer()
    {
        // The player's transform is picked up lazily, and the camera does not move in the frame
        // where it is found.
        if (Target == null)
        {
            if(GameInfo.Player != null)
            {
                Target = GameInfo.Player.transform;
            }

            return;
        }
        TrackPoisition(Target.transform.position);
    }

    private void TrackPoisition(Vector3 position)
    {
        float x = transform.position.x;

        // x moves only when the camera is more than xRightMargin from the tracked point on x. It then covers
        // xSmooth times deltaTime of the gap: for example, 8 × 0.02 = 0.16, or 16% of it.
        if (Mathf.Abs(transform.position.x - position.x) > xRightMargin)
        {
            x = Mathf.Lerp(transform.position.x, position.x, xSmooth * Time.deltaTime);
        }

        transform.position = new Vector3(x, position.y, transform.position.z);
    }
}
