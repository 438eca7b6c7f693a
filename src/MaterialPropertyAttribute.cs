/*
 * Unity property attribute that tags a field with a shader property kind and a name. m_bIsFunction
 * tells whether that name refers to a material attribute or to a function.
 */
using System;
using UnityEngine;

public class MaterialPropertyAttribute : PropertyAttribute
{
	public enum ShaderPropertyType
	{
		Color,
		Vector,
		Float,
		Range,
		TexEnv
	}

	public MaterialPropertyAttribute.ShaderPropertyType m_ePropertyType;
	public string m_sMaterialAttributeOrFunctionName;
	public bool m_bIsFunction;
	public MaterialPropertyAttribute(MaterialPropertyAttribute.ShaderPropertyType ePropertyType, string sMaterialAttributeOrFunctionName, bool bIsFunction)
	{
		this.m_ePropertyType = ePropertyType;
		this.m_sMaterialAttributeOrFunctionName = sMaterialAttributeOrFunctionName;
		this.m_bIsFunction = bIsFunction;
	}
}
