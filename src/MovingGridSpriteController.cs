/*
 * Subclass of GridSpriteController that adds no behaviour: its Start and Update bodies are empty.
 */
using UnityEngine;

public class MovingGridSpriteController : GridSpriteController
{
	void Start () 
	{	
	}
	
	void Update () 
	{	
	}
}
