// Stand-in for the Unity engine's Material and Shader (UnityEngine): named shader and its property values.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(Shader shader)
		{
			this.shader = shader;
			name = "";
		}

		public Shader shader { get; private set; }
		public Texture mainTexture
		{
			get { return textures.TryGetValue("_MainTex", out Texture t) ? t : null; }
			set { SetTexture("_MainTex", value); }
		}

		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public void SetFloat(string name, float value) { floats[name] = value; }
	}
}
