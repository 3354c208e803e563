/*
 * Declares shared enums and interfaces for sprite animation data: blend operations, format
 * versions, play directions, interpolation, key casts, part kinds and shader combinations. It also
 * defines interfaces for attribute values and cloneable attribute data. Where Num ends a plain
 * sequential enum, it equals the count of the members before it, for example 5 in
 * SsAlphaBlendOperation.
 */
using System;

public enum SsAlphaBlendOperation
{
	Non,
	Mix,
	Mul,
	Add,
	Sub,
	Num,
}

public enum SsAnimeFormatVersion
{
	V100 = 0x00010070,
	V199 = 0x00019900,
	V200 = 0x00020000,
	V300 = 0x00030000,
	V315 = 0x00031500,
	V320 = 0x00032000,
	V332 = 0x00033200,
	V400 = 0x00040000,
}

public enum SsAnimePlayDirection
{
	Forward,
	Reverse,
	RoundTrip,
	ReverseRoundTrip,
}

public interface SsAttrValue
{
	bool HasValue { get; }
	int RefKeyIndex { get; set; }
	void SetValue(object v);
}

public interface SsAttrValueInterface
{
	SsAttrValueInterface Clone();
}

public enum SsColorBlendOperation
{
	Non,
	Mix,
	Mul,
	Add,
	Sub,
	Num,
}

public enum SsColorBlendTarget
{
	None,
	Overall,
	Vertex,
	Num,
}

public enum SsInheritanceType
{
	Parent,
	Self,
	Num,
}

public enum SsInterpolationType
{
	None,
	Linear,
	Hermite,
	Bezier,
	Num,
}

public enum SsKeyCastType
{
	Int,
	Float,
	Bool,
	Hex,
	Degree,
	Other,
	Num,
}

public enum SsMaterialColorBlendOperation
{
	Non,
	Mul,
	Num,
}

public enum SsPartType
{
	Normal,
	Root,
	Null,
	Bound,
	Sound,
	Num,
}

public enum SsSceneFormatVersion
{
	V300 = 0x00030000,
	V315 = 0x00031500,
	V320 = 0x00032000,
	V332 = 0x00033200,
}

/// <summary>
/// Packs a color blend into bits 0-3, an alpha blend into bits 4-7 and a material-color multiply
/// into bit 8, and Mask 0x1FF covers all nine bits. For example, MulColor | AddAlpha gives 2 | 0x30
/// = 0x32.
/// </summary>
[Flags]
public enum SsShaderType
{
	NonColor = 0,
	MixColor = 1,
	MulColor = 2,
	AddColor = 3,
	SubColor = 4,
	ColorMask = 0x0F,

	AlphaShift = 4,
	NonAlpha = 0,
	MixAlpha = 0x10,
	MulAlpha = 0x20,
	AddAlpha = 0x30,
	SubAlpha = 0x40,
	AlphaMask = 0xF0,

	MatColShift = 8,
	NonMatColor = 0,
	MulMatColor = 0x100,

	Mask = 0x1FF,
	Num = 50,
}

[Flags]
public enum SsSoundKeyFlags
{
	Note = 1,
	Volume = 2,
	UserData = 4,
}

public enum SsSourceObjectType
{
	Anim,
	Root,
	Null,
	Num,
}

public enum UseUnifiedShaderEnum
{
	Default,
	Yes,
	No,
}
