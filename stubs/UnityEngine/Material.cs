// Stand-in for the engine's Material: keeps shader values by property name, draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		// Replaced, never changed in place, so a member-wise copy (Instantiate) keeps its own values.
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			floats = source.floats;
		}

		public Texture mainTexture { get; set; }

		public void SetFloat(string propertyName, float value)
		{
			Dictionary<string, float> copy = new Dictionary<string, float>(floats);
			copy[propertyName] = value;
			floats = copy;
		}
	}
}
