/*
 * Shows one potion's bottle: setting PotionType puts that potion's inner and outer UI sprites on
 * the two images. DrinkCount holds how many drinks the shown bottle has.
 */
using UnityEngine;
using UnityEngine.UI;

public class PotionUiSetter : MonoBehaviour
{
    public Image Inner;
    public Image Outer;
    public int DrinkCount;

    private PotionType _PotionType;

    public PotionType PotionType
    {
        get { return _PotionType; }
        set
        {
            _PotionType = value;
            var data = value.GetAsset();
            Inner.sprite = data.UiInner;
            Outer.sprite = data.UiOuter;
        }
    }
}
