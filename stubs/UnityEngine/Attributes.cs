// Stand-in for the engine's script attributes (HideInInspector, SerializeField, RequireComponent) and the UnityEngine.Serialization namespace.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>A non-public field Instantiate copies.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>AddComponent adds the named component first when missing.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}
}

namespace UnityEngine.Serialization
{
	// The scripts only import this namespace; a type keeps it in the assembly.
	internal sealed class NamespaceMarker
	{
	}
}
