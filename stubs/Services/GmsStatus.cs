// Stand-in for Google Play services' call status (Com.Google.Android.Gms.Common.Api.Status), named by the game's Result.cs.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}
}
