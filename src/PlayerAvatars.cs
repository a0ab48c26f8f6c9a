/// <summary>
/// Player avatar choices; BaseFemale is 0, the default, and Warden is 7.
/// </summary>
public enum PlayerAvatars
{
    BaseFemale,
    BaseMale,
    Bellow,
    Nox,
    Chant,
    Mortar,
    Crook,
    Warden
}
