/*
 * The floor number on the playing HUD. Reset clears it until the next floor sets a value.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloorCounterUi : MonoBehaviour
{
    public Text CountText;

    public void Reset()
    {
        CountText.text = "";
    }

    public void SetFloorCountValue(int floor)
    {
        CountText.text = floor.ToString();
    }
}
