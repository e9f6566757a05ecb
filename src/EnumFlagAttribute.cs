using UnityEngine;

// Shows a flags enum field as a mask in the inspector, under the given name.
public class EnumFlagAttribute : PropertyAttribute
{
	public string enumName;

	public EnumFlagAttribute(string name)
	{
		enumName = name;
	}
}
