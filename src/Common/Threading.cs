/*
 * Runs f while holding the monitor on lockobj, as a C# lock statement would, and returns f's
 * result.
 */
namespace Telnobex.Common
{
    public static class Threading
    {
        [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
        public static a @lock<a>(global::System.Object lockobj, global::Microsoft.FSharp.Core.FSharpFunc
            <global::Microsoft.FSharp.Core.Unit, a> f)
        {
            global::System.Threading.Monitor.Enter(lockobj);
            try
            {
                return f.Invoke(null);
            }
            finally
            {
                // Exit in finally releases the monitor even when f throws. Otherwise an exception
                // would leave lockobj held, and other threads would block on it forever.
                global::System.Threading.Monitor.Exit(lockobj);
            }
        }
    }
}
