/*
 * Draws a four-sided outline around the object with immediate-mode GL lines. Update recomputes the
 * corner points in local space each frame, and OnRenderObject transforms them by the object's
 * matrix and joins them in a closed loop with one shared alpha-blended material.
 */
using UnityEngine;

public class GridMarker : MonoBehaviour {

    public GridActorController Actor;
	private const int angle = 135;
	private const float distance = 2f;
    private static Color color = Color.red;
    private Vector2[] m_points;
	private static Material lineMaterial;

    public TileBase tile{
		get{
			return GetComponent<TileBase>();
		}
	}

    void Update () {
		CalculatePoints();
    }

	private static void CreateLineMaterial() {
		if (!lineMaterial)
		{
			// Created once and shared by every marker; HideAndDontSave keeps it from being saved
			// or shown in the hierarchy.
			lineMaterial = new Material(Shader.Find("Hidden/Internal-Colored"));
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			lineMaterial.SetInt ("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
			lineMaterial.SetInt ("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
			lineMaterial.SetInt ("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
			lineMaterial.SetInt ("_ZWrite", 0);
			lineMaterial.color = GridMarker.color;
		}
	}

	private void CalculatePoints(){
		// With distance 2, tan is about 0.849, so distance minus it is about 1.151. The corners
		// then come out near (-1,1), (-2.15,-2.15), (1,-1) and (2.15,2.15), a diamond.
		float tan = Mathf.Tan(23f * Mathf.Deg2Rad) * distance;

		m_points = new Vector2[4];
		m_points[0] = CalculatePoint(0,0, tan);
		m_points[1] = CalculatePoint(0,1, tan);
		m_points[2] = CalculatePoint(1,1, tan);
		m_points[3] = CalculatePoint(1,0, tan);
	}

	/// <summary>
	/// The third parameter receives the scaled tangent length, not an angle in degrees.
	/// </summary>
	private Vector2 CalculatePoint(int row, int column, float angle){
		float x = (row*distance) + ((row - column) * (distance - angle)) - 1;
		float y = -(column*distance) - ((column - row) * (distance - angle)) + 1;

		return new Vector2 (x,y);
	}

	public void OnRenderObject(){
		// Nothing is drawn until Update has filled the points at least once.
		if (m_points == null || m_points.Length == 0) return;

		CreateLineMaterial();
				lineMaterial.SetPass(0);
		GL.PushMatrix();


		GL.MultMatrix (transform.localToWorldMatrix);
		GL.Begin (GL.LINES);


		ConnentPoints(m_points, 0,1);
		ConnentPoints(m_points, 1,2);
		ConnentPoints(m_points, 2,3);
		ConnentPoints(m_points, 3,0);

		GL.End();
		GL.PopMatrix();
	}

	private void ConnentPoints(Vector2[] points, int indexA, int indexB){
		GL.Vertex3 (points [indexA].x, points [indexA].y, 0);
		GL.Vertex3 (points [indexB].x, points [indexB].y, 0);
	}
}
