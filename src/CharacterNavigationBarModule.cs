/*
 * Fills the character bar with a copy of ActorFactory's avatar list, one item per avatar in the
 * same order.
 */
using System.Collections.Generic;
public class CharacterNavigationBarModule : NavigationBarModule<CharacterNavigationBarItemModule, PlayerAvatarData>
{
    protected override List<PlayerAvatarData> GetNavigationItemData()
    {
        return new List<PlayerAvatarData>(Singleton<ActorFactory>.Instance.PlayerAvatars);
    }
}
