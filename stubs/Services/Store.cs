// Stand-in for the store namespaces the scripts only name in a `using` (UnityEngine.Store, Store): nothing in them is called.
namespace UnityEngine.Store
{
	static class NamespacePlaceholder
	{
	}
}

namespace Store
{
	static class NamespacePlaceholder
	{
	}
}
