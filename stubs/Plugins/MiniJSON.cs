// Stand-in for MiniJSON: a plain stand-in written from the game's calls; src only names the namespace, so one placeholder type makes it exist.
namespace MiniJSON
{
	/// <summary>
	/// Json has no Deserialize or Serialize here, unlike MiniJSON.
	/// </summary>
	internal static class Json { }
}
