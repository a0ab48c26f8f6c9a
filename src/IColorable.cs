/*
 * Something with a default colour whose colour can be set.
 */
using UnityEngine;

public interface IColorable
{
    Color DefaultColor { get; }

    void SetColor(Color color);
}
