/*
 * Shows a crack on a normal tile by switching its sprite to the current cell block's cracked-tile
 * sprite, looked up by name.
 */
using MonsterLove.StateMachine;
using UnityEngine;

public class NormalTile : TileBase
{
    public override void CrackTile()
    {
        CellBlockAssetData data = Singleton<CellBlockAssetFactory>.Instance.GetCurrentCellblockAssets();
        SpriteCtrl.SetSprite(data.Collection, data.CrackedTileTexture.name);
    }


}
