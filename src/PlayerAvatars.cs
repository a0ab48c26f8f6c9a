public enum PlayerAvatars
{
    BaseFemale
}
