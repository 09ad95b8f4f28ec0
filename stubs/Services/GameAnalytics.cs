// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): the scripts only name it in a `using`.
namespace GameAnalyticsSDK
{
	static class NamespacePlaceholder
	{
	}
}
