/*
 * Defines the fixed set of tags that makes a unit selectable, built once in a static field and
 * handed out through a read-only property.
 */
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.Operators;

using Microsoft.FSharp.Collections;
using Telnobex.Extensions;
using static Telnobex.DomainTypes;

namespace Telnobex.Unit {
    public static class Tag {
        public static FSharpSet<DomainTypes.Tag> selectable {
            get {
                return StartupCode.Unit.Tag.Tags;
            }
        }
    }
}
namespace StartupCode.Unit {
    internal static class Tag {
        /// <summary>
        /// Holds Storage, Offensive and Miner; a unit qualifies when its tags include at least one
        /// of these.
        /// </summary>
        internal static readonly FSharpSet<Telnobex.DomainTypes.Tag> Tags = new FSharpSet<Telnobex.DomainTypes.Tag>(ListModule.OfArray<Telnobex.DomainTypes.Tag>(new Telnobex.DomainTypes.Tag[] {
                    Telnobex.DomainTypes.Tag.Storage, 
                    Telnobex.DomainTypes.Tag.Offensive, 
                    Telnobex.DomainTypes.Tag.Miner
                }));
    }
}
