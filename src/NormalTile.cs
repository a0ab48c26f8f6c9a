using Assets.Scripts.Maps.Dodads;
using Assets.Scripts.Maps.Grid;
using Assets.Scripts.Seeding.AssetFactories;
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
