using Telnobex.Common;
using System;

namespace Telnobex.Unit
{
    [Serializable]
    public class Context : DomainTypes.IContext
    {
        internal Telnobex.Common.DomainTypes.IRandom random;
        internal bool loggingEnabled;
        internal double dt;
    }
}
