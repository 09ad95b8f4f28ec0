// Stand-in for the base types of Google Play Games' Xcode plist helpers (GooglePlayGames.xcode): the game's PBXElementString.cs derives from them.
namespace GooglePlayGames.xcode
{
	public class PBXElement
	{
	}

	public class PBXElementDict : PBXElement
	{
	}
}
