/*
 * Scrolls Mat's _MainTex offset by ScrollDirection times Speed per second, continuing from the
 * offset read at Start; with the defaults the offset grows by 1 along x each second.
 */
using UnityEngine;

public class ScrollableMaterial : MonoBehaviour
{
    public Vector2 ScrollDirection = new Vector2(1, 0);

    public float Speed = 1;

    public Material Mat;

    private Vector2 _CurrentOffset;

    private void Start()
    {
        _CurrentOffset = Mat.GetTextureOffset("_MainTex");
    }

    private void Update()
    {
        _CurrentOffset += ScrollDirection * Speed * Time.deltaTime;
        Mat.SetTextureOffset("_MainTex", _CurrentOffset);
    }
}
