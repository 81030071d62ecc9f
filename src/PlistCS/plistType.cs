/*
 * Plist format choice: automatic, binary or XML.
 */
namespace PlistCS {
	public enum plistType {
		Auto,
		Binary,
		Xml
	}
}
