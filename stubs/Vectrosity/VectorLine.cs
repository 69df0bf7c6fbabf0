// Stand-in for Vectrosity's VectorLine, LineType, Joins and VectorChar: a line holds the points, widths and colours it is given (Vectrosity).
using UnityEngine;

namespace Vectrosity {
	public enum LineType { Continuous }

	public enum Joins { Weld }

	public class VectorChar {
	}

	public class VectorLine {
		public string name;
		public Vector3[] points3;
		public Color color;
		public Material material;
		public float lineWidth;
		public LineType lineType;
		public Joins joins;
		public float[] widths;
		public Color[] colors;
		public int sortingOrder;
		public bool smoothWidth;
		public float textureScale;
		public bool active = true;

		public VectorLine (string name, Vector3[] points, Color color, Material material, float width, LineType lineType, Joins joins) {
			this.name = name;
			points3 = points;
			this.color = color;
			this.material = material;
			lineWidth = width;
			this.lineType = lineType;
			this.joins = joins;
		}

		public void SetWidths (float[] lineWidths) {
			widths = lineWidths;
		}

		public void SetColorsSmooth (Color[] lineColors) {
			colors = lineColors;
		}

		/// <summary>
		/// Empty here, whereas Vectrosity's Draw3D renders the line as a 3D mesh.
		/// </summary>
		public void Draw3D () {
		}

		/// <summary>
		/// Only nulls the reference, whereas Vectrosity also destroys the line's objects.
		/// </summary>
		public static void Destroy (ref VectorLine line) {
			line = null;
		}
	}
}
