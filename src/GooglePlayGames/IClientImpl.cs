/*
 * Declares an internal platform hook that builds a platform configuration and a token client and
 * fetches player stats, plus a delegate for reporting progress by id.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        /// <summary>
        /// apiClientPtr is a native pointer; the callback receives a status code together with the
        /// stats.
        /// </summary>
        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);
    }

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
