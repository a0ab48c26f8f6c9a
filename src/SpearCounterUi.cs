/*
 * The spear count shown above an actor while the spear potion lasts.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpearCounterUi : MonoBehaviour
{
    public Text CountText;

    public void SetSpearCount(int count)
    {
        CountText.text = count.ToString();
    }
}
