// Stand-in for Unity's Material and Shader (engine): shader properties kept by name; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		public bool isSupported { get { return true; } }

		/// <summary>
		/// Never null here, unlike Unity for unknown names.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties;

		public Shader shader { get; set; }

		public Material(Shader shader)
		{
			this.shader = shader;
			properties = new Dictionary<string, object>();
			if (shader != null) name = shader.name;
		}
		public Material(Material source)
		{
			shader = source.shader;
			properties = new Dictionary<string, object>(source.properties);
			name = source.name;
		}

		T Get<T>(string property) { return properties.TryGetValue(property, out object v) && v is T t ? t : default(T); }

		/// <summary>
		/// True here only once that name has been set; Unity checks the shader's declared
		/// properties.
		/// </summary>
		public bool HasProperty(string property) { return properties.ContainsKey(property); }
		public void SetFloat(string property, float value) { properties[property] = value; }
		public float GetFloat(string property) { return Get<float>(property); }
		public void SetColor(string property, Color value) { properties[property] = value; }
		public Color GetColor(string property) { return Get<Color>(property); }
		public void SetVector(string property, Vector4 value) { properties[property] = value; }
		public Vector4 GetVector(string property) { return Get<Vector4>(property); }
		public void SetTextureOffset(string property, Vector2 offset) { properties[property + "_Offset"] = offset; }
	}
}
