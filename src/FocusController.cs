/*
 * Holds the subscribed Focus entries and sets their alpha every frame. Ignored entries are
 * skipped. Important or unobstructed entries are made fully opaque. Obstructed ones take Curve's
 * value at the accumulated time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FocusController : Singleton<FocusController>
{
    private List<Focus> FocusEntries = new List<Focus>();

    private float transparancyAmount;
    private float index;
    public AnimationCurve Curve;

    public void Subscribe(Focus subscriber)
    {
        FocusEntries.AddIfUnique(subscriber);
    }

    public void Unsubscribe(Focus subscriber)
    {
        FocusEntries.SafeRemove(subscriber);
    }

    void Update()
    {
        // index grows by frame time and is never reset, so after 2.5 seconds of updates the curve
        // is sampled at 2.5; past the last key, the curve's wrap mode decides the value.
        index += Time.deltaTime;
        transparancyAmount = Curve.Evaluate(index);

        UpdateFocuses();
    }

    private void UpdateFocuses()
    {
        foreach (var focusEntry in FocusEntries)
        {
            if (!focusEntry.Ignore)
            {
                if (focusEntry.Important)
                {
                    focusEntry.SetAlpha(1);
                }
                else
                {
                    var obstructedFocuses = focusEntry.GetObstructedFocus();
                    focusEntry.SetAlpha(obstructedFocuses.Any() ? transparancyAmount : 1);
                }
            }
        }
    }
}
