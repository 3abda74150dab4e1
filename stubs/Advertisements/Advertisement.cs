// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad service that readies its placement and plays each ad to the end.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public interface IUnityAdsListener
    {
        void OnUnityAdsReady(string placementId);
        void OnUnityAdsDidError(string message);
        void OnUnityAdsDidStart(string placementId);
        void OnUnityAdsDidFinish(string placementId, ShowResult showResult);
    }

    public static class Advertisement
    {
        const string Placement = "rewardedVideo";

        static readonly List<IUnityAdsListener> listeners = new List<IUnityAdsListener>();

        static bool initialized;

        public static void AddListener(IUnityAdsListener listener)
        {
            if (!listeners.Contains(listener))
                listeners.Add(listener);
        }

        // The placement is ready a frame later.
        public static void Initialize(string gameId, bool testMode = false)
        {
            initialized = true;
            Engine.Later(delegate
            {
                Tell(l => l.OnUnityAdsReady(Placement));
            });
        }

        // The ad starts a frame later and plays to the end the frame after; then the placement is ready again.
        public static void Show(string placementId)
        {
            if (!initialized)
            {
                Tell(l => l.OnUnityAdsDidError("Unity Ads is not initialized"));
                return;
            }
            Engine.Output.WriteLine("[ad] " + placementId + " show");
            Engine.Later(delegate
            {
                Tell(l => l.OnUnityAdsDidStart(placementId));
                Engine.Later(delegate
                {
                    Engine.Output.WriteLine("[ad] " + placementId + " finished");
                    Tell(l => l.OnUnityAdsDidFinish(placementId, ShowResult.Finished));
                    Tell(l => l.OnUnityAdsReady(placementId));
                });
            });
        }

        // Listeners that are destroyed objects are dropped.
        static void Tell(System.Action<IUnityAdsListener> call)
        {
            listeners.RemoveAll(l => l is Object && !(Object)l);
            foreach (IUnityAdsListener l in listeners.ToArray())
                call(l);
        }
    }
}
