/*
 * Moves this object to a preset local position for a facing direction. The first matching entry in
 * Adjustments wins, and a direction with no entry leaves the position unchanged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class FacingDirectionPositionAdjustment : MonoBehaviour
{
    public List<Adjustment> Adjustments;

    public void SetDirection(Direction direction)
    {
        var first = Adjustments.FirstOrDefault(a => a.Direction == direction);

        if (first != null)
            transform.localPosition = first.LocalPosition;
    }

    [Serializable]
    public class Adjustment
    {
        public Direction Direction;
        public Vector3 LocalPosition;
    }
}
