/*
 * Declares shared delegate signatures and interfaces for UI controls, sprite meshes, sprite
 * aggregation and camera use, plus a copy-flag enum and a keyboard struct; nothing here holds
 * logic, so implementers supply all behaviour.
 */
using System;

using UnityEngine;

public delegate void EZValueChangedDelegate( IUIObject obj );
public delegate void EZInputDelegate( ref POINTER_INFO ptr );
public delegate void EZKeyboardCommitDelegate( IKeyFocusable control );

/// <summary>
/// Asset delegates take or return a path, GUID or asset so tooling can inject its own lookup
/// functions.
/// </summary>
public delegate UnityEngine.Object AssetLoaderDelegate( string path, Type type );
public delegate UnityEngine.Object LoadAssetDelegate( string path, Type type );
public delegate string GUIDFromPathDelegate( string guid );
public delegate string PathFromGUIDDelegate( string path );
public delegate string GetAssetPathDelegate( UnityEngine.Object asset );

public interface ISpriteMesh
{
	SpriteRoot sprite { get; set; }
	Texture texture { get; }
	Material material { get; }
	Vector3[] vertices { get; }
	Vector2[] uvs { get; }

	void Init();
	void UpdateVerts();
	void UpdateUVs();
	void UpdateColors( Color color );
	void Hide( bool tf );
	bool IsHidden();
}

public interface IEZLinkedListItem<T>
{
	T prev { get; set; }
	T next { get; set; }
}

public interface IGUIScriptSelector
{
	MonoBehaviour DrawScriptSelection( MonoBehaviour script, ref string method );
}

public interface IRadioButton
{
	bool Value { get; set; }
	string name { get; set; }
}

public interface ISpriteAggregator
{
	/// <summary>
	/// The GUID, load and path delegates are passed in, so aggregation uses whatever lookups the
	/// caller supplies.
	/// </summary>
	void Aggregate( PathFromGUIDDelegate guid2Path, LoadAssetDelegate load, GUIDFromPathDelegate path2Guid );
	Texture2D[] SourceTextures { get; }
	CSpriteFrame[] SpriteFrames { get; }
}

public interface IUIContainer : IUIObject
{
	void AddChild( GameObject go );
	void RemoveChild( GameObject go );
	void AddSubject( GameObject go );
	void RemoveSubject( GameObject go );
}

public interface IUseCamera
{
	void SetCamera();
	void SetCamera( Camera c );
	Camera RenderCamera { get; set; }
}

/// <summary>
/// Bit flags meant to be OR-ed together, for example Appearance | Text gives 0x5; All sets every
/// bit up to 0xffff, covering the eight defined bits.
/// </summary>
public enum ControlCopyFlags
{
	Appearance = 0x1,
	Sound = 0x2,
	Text = 0x4,
	Data = 0x8,
	State = 0x10,
	Transitions = 0x20,
	Invocation = 0x40,
	Settings = 0x80,
	All = 0xffff
}

public struct KEYBOARD_INFO
{
	public int insert;
}
