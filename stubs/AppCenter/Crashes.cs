// Stand-in for App Center Crashes: TrackError writes the error (type, message, stack) to stderr.
using System;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception) => Console.Error.WriteLine($"TrackError: {exception}");
    }
}
