/*
 * Shows only the child DirectionalAsset variants whose Direction matches the current one; with
 * AutoUpdateFromParentActor set, Start follows the parent actor's facing through its direction
 * event and OnDestroy unsubscribes.
 */
using UnityEngine;

public class DirectionFilter : MonoBehaviour
{
    public bool AutoUpdateFromParentActor;

    ActorBase _ParentActor;

    /// <summary>
    /// Starts at None so the first real direction counts as a change and triggers an update.
    /// </summary>
    private Direction _Direction = Direction.None;

    // Start is called before the first frame update
    void Start()
    {
        if(AutoUpdateFromParentActor)
        {
            _ParentActor = GetComponentInParent<ActorBase>();
            _ParentActor.OnActorDirectionChanged += _ParentActor_OnActorDirectionChanged;
            Direction = _ParentActor.FacingDirection;
        }
    }

    public DirectionalAsset[] DirectionInstances
    {
        get
        {
            // Searches the hierarchy on every access, including inactive children so hidden
            // variants can be shown again.
            return this.GetComponentsInChildren<DirectionalAsset>(true);
        }
    }

    public Direction Direction
    {
        get
        {
            return _Direction;
        }
        set
        {
            // Repeating the current direction does nothing, so children are only toggled on a real
            // change.
            if (_Direction != value)
            {
                _Direction = value;
                UpdateDirectionalInstances();
            }
        }
    }

    void UpdateDirectionalInstances()
    {
        foreach (var instance in DirectionInstances)
        {
            instance.SetVisable(instance.Direction == Direction);
        }
    }

    private void _ParentActor_OnActorDirectionChanged(ActorBase actor, Direction direction)
    {
        Direction = direction;
    }

    private void OnDestroy()
    {
        if(_ParentActor != null)
        {
            _ParentActor.OnActorDirectionChanged -= _ParentActor_OnActorDirectionChanged;
        }
    }
}
