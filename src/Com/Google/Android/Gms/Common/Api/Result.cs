/*
 * Declares a result type that reports a Status through getStatus, and a generic callback whose
 * onResult receives one such result.
 */
namespace Com.Google.Android.Gms.Common.Api {
  public partial interface Result {
    #pragma warning disable 0108
    global::Com.Google.Android.Gms.Common.Api.Status getStatus();
    #pragma warning restore 0108
	}
  public partial interface ResultCallback<R> where R : global::Com.Google.Android.Gms.Common.Api.Result {
    #pragma warning disable 0108
    void onResult(R arg0);
    #pragma warning restore 0108
	}
}
