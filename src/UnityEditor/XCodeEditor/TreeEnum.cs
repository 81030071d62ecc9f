using UnityEngine;

namespace UnityEditor.XCodeEditor
{
	/// <summary>
	/// Xcode source tree values. Each names the base that a file's path is resolved against.
	/// </summary>
	public enum TreeEnum
	{
		ABSOLUTE,		// This is a full path to the target
		GROUP,			// This is relative to the Unity project dir
		BUILT_PRODUCTS_DIR,
		DEVELOPER_DIR,
		SDKROOT,
		SOURCE_ROOT
	}
}
