// Stand-in for Raltafen.Quarofen.ExceptionManagement, which can't be had: logs what the engine
// catches to standard error, so that a swallowed failure can be seen.
using System;

namespace Raltafen.Quarofen.ExceptionManagement
{
    public static class ExceptionManager
    {
        public static void Handle(Exception ex)
        {
            Console.Error.WriteLine("[workflow] " + ex);
        }
    }
}
