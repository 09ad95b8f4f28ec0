// Stand-in for Google Play Games' basic types (GooglePlayGames.BasicApi): the client configuration and the status enums the scripts name.
namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		PlayGamesClientConfiguration() { }

		public class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}

	// Above zero is success; zero and below are failures.
	public enum ResponseStatus
	{
		Success = 1,
		Failure = -1
	}

	public enum DataSource
	{
		ReadCacheOrNetwork
	}
}
