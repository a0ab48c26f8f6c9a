/*
 * Shows ChargeAmount as the fill of an Image and clamps it to 0–1 every frame. It also runs in the
 * editor, so inspector changes show at once. Instance exposes the last started meter.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ChargeMeterUi : MonoBehaviour
{
    public static ChargeMeterUi Instance;

    public float ChargeAmount;
    public Image Image;
    void Start()
    {
        Instance = this;
        Image = GetComponent<Image>();
    }

    void Update()
    {
        // Clamps in place, so a value of 1.4 set by other code is stored and shown as 1.
        ChargeAmount = Mathf.Min(Mathf.Max(0, ChargeAmount), 1);
        Image.fillAmount = ChargeAmount;
    }
}
