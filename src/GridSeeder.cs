/*
 * MonoBehaviour holding hidden row and column counts with a flat array, plus an integer variant.
 */
using UnityEngine;
public abstract class GridSeed<T> : MonoBehaviour {
    [HideInInspector]
    public int Rows;
    [HideInInspector]
    public int Columns;
    [HideInInspector]
    public T[] Grid;
}

public class IntGridSeed : GridSeed<int> {

}
