/*
 * Reads typed commands from standard input and hands them out one at a time. ConsoleLineReader
 * runs in a loop on the background thread that the Console<T> constructor starts. It parses each
 * line, queues good values through enqueue and prints the error text for bad ones. TryDequeue is
 * called from the consuming side and pops from the same ConcurrentQueue, which is what lets the
 * two threads share it.
 */
namespace Adapters
{
    internal static class ConsoleExtensions
    {
        internal static global::Microsoft.FSharp.Core.FSharpOption<T> TryDequeue<T>(global::Telnobex.Common.Console<T> @this,
            global::Microsoft.FSharp.Core.Unit unitVar0)
        {
            T value = default(T);
            // ConcurrentQueue.TryDequeue does not block, so an empty queue gives None at once
            // instead of waiting for input.
            if (@this.queue.TryDequeue(out value))
            {
                return global::Microsoft.FSharp.Core.FSharpOption<T>.Some(value);
            }
            else
            {
                // A null FSharpOption is how F# represents None.
                return null;
            }
        }

        [global::System.Serializable, global::System.Runtime.CompilerServices.SpecialName, global::System.Runtime.InteropServices.StructLayout
            (global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet =
                global::System.Runtime.InteropServices.CharSet.Auto), global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags
                    .Closure))]internal sealed class ConsoleLineReader<T>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState
                .Never)]public global::Telnobex.Common.Console<T> @this;
            public global::Microsoft.FSharp.Core.FSharpFunc<global::System.String, global::Microsoft.FSharp.Core.FSharpResult<T, global::System.String>> parse;

            internal void Invoke()
            {
                while (true)
                {
                    // ReadLine blocks this thread until a line arrives, and returns null once
                    // standard input reaches its end.
                    var line = global::System.Console.ReadLine();
                    if (line != null)
                    {
                        global::Microsoft.FSharp.Core.FSharpResult<T, global::System.String> result =
                            parse.Invoke(line);
                        // Tag 1 is the Error case of an F# Result. A bad line is printed and
                        // dropped, so it never reaches the queue.
                        if (result.Tag == 1)
                            global::System.Console.WriteLine(result.ErrorValue);
                        else
                            this.@this.enqueue(result.ResultValue);
                    }
                    else
                        return; // stdin closed: stop instead of spinning
                }
            }
        }
    }
}
