// Stand-in for Android.Runtime.ResourceIdManager (Mono.Android): the one Android member the head's generated Resource class calls.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>On Android it fixes up library resource ids; no resources exist here.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}
