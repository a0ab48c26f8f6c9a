/*
 * A playable character's text in one language: the "avatars" entry of its id in the language's
 * text file.
 */
using System;

namespace localization
{
    [Serializable]
    public class AvatarText
    {
        public string avatarname;
        public string prisonernumber;
    }
}
