using System.Collections.Concurrent;
using System.Threading;
using Microsoft.FSharp.Core;

namespace Telnobex.Common
{
    /// Typed commands from standard input: a background thread reads lines, parses them and queues the good ones.
    public sealed class Console<T>
    {
        /// <summary>
        /// Concurrent because the reader thread started below may enqueue while other threads read
        /// the queue.
        /// </summary>
        internal readonly ConcurrentQueue<T> queue = new ConcurrentQueue<T>();

        public Console(FSharpFunc<string, FSharpResult<T, string>> parse)
        {
            var reader = new Adapters.ConsoleExtensions.ConsoleLineReader<T> { @this = this, parse = parse };
            // A background thread, so a read still blocked on input does not keep the process from
            // exiting.
            new Thread(reader.Invoke) { IsBackground = true }.Start();
        }

        public void enqueue(T value) => queue.Enqueue(value);
    }
}
