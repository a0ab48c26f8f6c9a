/*
 * Defines a comic sequence: its pages, the prefabs for the previous, next and exit buttons, and an
 * OnlyOnce flag that defaults to true.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

[CreateAssetMenu(fileName = "Comic Sequence", menuName = "Data/Comic Sequence")]
public class ComicSequenceData : ScriptableObject
{
    public List<ComicPage> Pages;
    public NavigationArrowButton PrevButtonPrefab;
    public NavigationArrowButton NextButtonPrefab;
    public NavigationArrowButton ExitButtonPrefab;

    public bool OnlyOnce = true;
}
