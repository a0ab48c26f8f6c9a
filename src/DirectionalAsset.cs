/*
 * Art variant tagged with a Direction; showing or hiding toggles its whole GameObject.
 */
using UnityEngine;

public class DirectionalAsset : MonoBehaviour
{
    public Direction Direction;

    public void SetVisable(bool visable)
    {
        this.gameObject.SetActive(visable);
    }
}
