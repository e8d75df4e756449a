/*
 * Blocks the caller until an async delegate finishes, unwrapping the nested task so GetResult
 * rethrows the delegate's own exception.
 */
using System;
using System.Threading.Tasks;

internal static class AsyncHelper
{
    private static readonly TaskFactory _TaskFactory = new TaskFactory();

    public static void RunSync(Func<Task> func) =>
        _TaskFactory.StartNew<Task>(func).Unwrap().GetAwaiter().GetResult();

    public static TResult RunSync<TResult>(Func<Task<TResult>> func) =>
        _TaskFactory.StartNew<Task<TResult>>(func).Unwrap<TResult>().GetAwaiter().GetResult();
}
