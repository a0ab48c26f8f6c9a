/*
 * Abstract base for single-purpose parent nodes; it adds nothing to ParentTask.
 */
using UnityEngine;

public abstract class Decorder : ParentTask
{
    protected Decorder()
    {
    }
}
