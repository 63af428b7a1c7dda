/*
 * Tracks whether the server is reachable by polling its state through a shared HTTP client. It
 * raises OfflineStateChanged only when the offline flag flips. Init stores the client and runs one
 * check, and it must come before StartWatch, since every check uses HttpClient. StartWatch runs a
 * background loop that checks every five seconds until StopWatch cancels it. All state is static,
 * so every caller shares one watcher.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AltaLia.Prro.Core.HttpClient.Commands;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Core.Interfaces.Db;
using AltaLia.Prro.Documents.Models.ServerResponse.ServerState;

namespace AltaLia.Prro.Core
{
    public static class OfflineModeWatcher
    {
        public static IPrroHttpClient HttpClient;
        public static IPrroStorage PrroStorage;
        private static CancellationTokenSource _cancellationTokenSource;
        private static bool _isAlreadyInit;
        public static bool IsOfflineMode { get; set; }
        public static Action<bool> OfflineStateChanged { get; set; }

        public static void Init(IPrroHttpClient httpClient)
        {
            if (_isAlreadyInit)
                return;
            HttpClient = httpClient;
            GetCurrentState();
            _isAlreadyInit = true;
        }

        public static bool IsFirstStartWatch { get; set; } = true;

        public static void StartWatch()
        {
            // After the first start, a new loop starts only once the previous source was
            // cancelled, which keeps two loops from polling at once.
            if (!IsFirstStartWatch && !_cancellationTokenSource.IsCancellationRequested)
                return;
            _cancellationTokenSource = new CancellationTokenSource();
            // Not awaited, so StartWatch returns while the loop keeps running.
            ExecuteAsync();
            IsFirstStartWatch = false;
        }

        public static void StopWatch()
        {
            _cancellationTokenSource?.Cancel();
        }

        public static async Task ExecuteAsync()
        {
            // The loop keeps the token it started with, so a restart's new source does not keep
            // a stopped loop running.
            var token = _cancellationTokenSource.Token;
            while (!token
                .IsCancellationRequested)
            {
                await GetCurrentState();
                // A cancel during this delay throws and ends the loop without a final check.
                await Task.Delay(5000, token);
            }
        }


        public static async Task<bool> GetCurrentState()
        {
            bool isOfflineMode;
            try
            {
                var state = await GetServerStateResponse();
                // A null answer or an unset timestamp both count as offline, just like a thrown
                // request.
                isOfflineMode = state == null || state.Timestamp == default(DateTime);
            }
            catch
            {
                isOfflineMode = true;
            }

            // IsOfflineMode starts false, so a first check that finds the server online raises no
            // event.
            if (isOfflineMode == IsOfflineMode)
                return isOfflineMode;
            IsOfflineMode = isOfflineMode;
            OfflineStateChanged?.Invoke(IsOfflineMode);

            return isOfflineMode;
        }

        public static async Task<ServerStateResponse> GetServerStateResponse()
        {
            var command = new GetServerStateCommand(null);
            await HttpClient.Process(command);
            return command.GetAnswer();
        }
    }
}
