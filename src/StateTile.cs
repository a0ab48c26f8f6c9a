/// <summary>
/// Tile whose visibility follows its State variable, which starts as enabled. Awake subscribes to
/// State changes, and from then on a change to enabled shows the sprite and a change to disabled
/// hides it.
/// </summary>
public class StateTile : TileBase
{
        public enum TileState
        {
            enabled,
            disabled
        }
    
    public  EventVariable<TileState> State =  new EventVariable<TileState>(TileState.enabled);

    private void Awake()
    {
        State.OnVariableChanged += OnTileStateChanged;
    }

    private void OnTileStateChanged(TileState newStateValue)
    {
            switch (newStateValue)
            {
                case TileState.enabled:
                    EnableTile();
                    break;
                case TileState.disabled:
                    DisableTile();
                    break;
            }
    }

    private void DisableTile()
    {
        SpriteCtrl.SetVisible(false);
    }

    private void EnableTile()
    {
       SpriteCtrl.SetVisible(true);
    }

}
