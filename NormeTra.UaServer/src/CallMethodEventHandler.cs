using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A delegate used to dispatch a method call.
    /// </summary>
    /// <param name="context">The current request context.</param>
    /// <param name="methodHandle">The handle for the method to call.</param>
    /// <param name="inputArguments">The input arguments.</param>
    /// <param name="inputArgumentResults">The input argument results.</param>
    /// <param name="outputArguments">The output arguments.</param>
    /// <returns>The method result code.</returns>
    public delegate StatusCode CallMethodEventHandler(
        RequestContext      context,
        MethodHandle        methodHandle,
        IList<Variant>      inputArguments,
        List<StatusCode>    inputArgumentResults,
        List<Variant>       outputArguments);
}
