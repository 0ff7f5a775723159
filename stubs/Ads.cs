// Stand-in for the ad network: ads are on, but none is shown. Each call prints one line; the
// banners and rectangles asked for are kept so that the host can say which would show.
using System;
using System.Collections.Generic;

namespace AdExtension
{
    /// <summary>One shared instance of T.</summary>
    public class Singleton<T> where T : class, new()
    {
        static T instance;

        public static T Instance => instance ??= new T();
    }

    public enum MovieState { FINISH, CLOSE }
}

public static class AdUtility
{
    public static bool IsAd = true;
}

public class AdManager : AdExtension.Singleton<AdManager>
{
    /// <summary>The banners and rectangles now shown.</summary>
    public readonly SortedSet<string> shown = new SortedSet<string>();

    public void Init() => Console.WriteLine("[ad] init");

    public void BannerShow(string name) => Show(name, true);
    public void BannerHide(string name) => Show(name, false);
    public void RectanShow(string name) => Show(name, true);
    public void RectangleHide(string name) => Show(name, false);

    void Show(string name, bool show)
    {
        if (show ? shown.Add(name) : shown.Remove(name)) Console.WriteLine("[ad] " + (show ? "show " : "hide ") + name);
    }
}

public class AdInterstitial : AdExtension.Singleton<AdInterstitial>
{
    public static bool IsExclusion;
    public static bool IsMovie = true;

    public static event Action<string, AdExtension.MovieState, object> OnMovieEvent;

    public void InterstitialShow() => Console.WriteLine("[ad] interstitial");
    public void StageSelectAdShow() => Console.WriteLine("[ad] stage select interstitial");
    /// <summary>No movie is kept, so there is none to dispose.</summary>
    public void MovieDispose() { }

    /// <summary>Shows no movie: reports it finished at once.</summary>
    public void MovieShow()
    {
        Console.WriteLine("[ad] movie");
        OnMovieEvent?.Invoke("movie", AdExtension.MovieState.FINISH, null);
    }
}
