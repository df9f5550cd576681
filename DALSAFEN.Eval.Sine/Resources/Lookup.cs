// STAND-IN. The shipped assembly holds a hidden (obfuscated) string table here, read through
// Lookup.tE1kD1vbB(int key). Its text is not decoded and not replaced: this stand-in returns an
// empty string for every key, so the texts it supplies (report labels, property-change names, the
// unit axis and tracker texts, the converter's default format) come out empty.
namespace DALSAFEN.Eval.Sine.Resources
{
	internal static class Lookup
	{
		/// <summary>
		/// Returns an empty string for every key.
		/// </summary>
		internal static string tE1kD1vbB(int key)
		{
			return string.Empty;
		}
	}
}
