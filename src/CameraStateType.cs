/// <summary>
/// Camera states, from the start screen and character selection through the plunges to play.
/// </summary>
public enum CameraStateType
{
    Default,
    StartScreen,
    CellblockTranstion,
    Falling,
    CharacterSelection,
    FirstPlunge,
    FloorPlunge,
    PlungeLanding,
    Playing,
    Playing_Focus,
    Animation,
    Comic,
    FinalPlunge
}
