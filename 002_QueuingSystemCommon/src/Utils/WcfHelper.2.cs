/*
 * Delegate type that calls a named method at a uri with any arguments and returns an untyped
 * object.
 */
namespace QueuingSystem.Common.Utils
{
    public delegate object WcfHandler(string uri, string methodName, params object[] args);
}
