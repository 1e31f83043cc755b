// Stand-in for the GameSparks SDK's event response (the game's backend server, not rebuilt): errors, if any, as JSON.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class LogEventResponse
    {
        public GSData Errors;

        public bool HasErrors
        {
            get { return Errors != null; }
        }
    }
}
