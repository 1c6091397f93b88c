using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Nordevia.DiagSuite.Extensions
{
    /// <summary>
    /// Extension methods shared by the views, view models and converters.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Runs body on the calling thread, typically a worker. An exception from it is thrown
        /// again on the dispatcher, where the application's handler sees it. After runs once body
        /// has ended, whether or not it threw.
        /// </summary>
        public static void ForwardExceptions(this Dispatcher dispatcher, Action body, Action after)
        {
            try
            {
                body();
            }
            catch (Exception exception)
            {
                var captured = ExceptionDispatchInfo.Capture(exception);
                dispatcher.BeginInvoke(new Action(captured.Throw));
            }
            finally
            {
                after();
            }
        }

        /// <summary>
        /// Awaits body; an exception from it is thrown again on the dispatcher.
        /// </summary>
        public static async Task ForwardExceptions(this Dispatcher dispatcher, Func<Task> body)
        {
            try
            {
                await body();
            }
            catch (Exception exception)
            {
                var captured = ExceptionDispatchInfo.Capture(exception);
                dispatcher.BeginInvoke(new Action(captured.Throw));
            }
        }

        /// <summary>
        /// Restores the window if it is minimised and brings it in front of the other windows.
        /// </summary>
        public static void BringToFront(this Window window)
        {
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }

            window.Activate();
            window.Topmost = true;
            window.Topmost = false;
        }

        /// <summary>
        /// Disposes the data context the window holds when it closes; it may be set after this call.
        /// </summary>
        public static void HandleDisposableViewModel(this Window window)
        {
            window.Closed += (sender, args) => (window.DataContext as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Disposes the data context the element holds when it is unloaded.
        /// </summary>
        public static void HandleDisposableViewModel(this FrameworkElement element)
        {
            element.Unloaded += (sender, args) => (element.DataContext as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Splits the sequence into arrays of the given size; the last one may be shorter.
        /// </summary>
        public static IEnumerable<T[]> Chunk<T>(this IEnumerable<T> source, int size)
        {
            var chunk = new List<T>(size);
            foreach (var item in source)
            {
                chunk.Add(item);
                if (chunk.Count == size)
                {
                    yield return chunk.ToArray();
                    chunk.Clear();
                }
            }

            if (chunk.Count > 0)
            {
                yield return chunk.ToArray();
            }
        }

        /// <summary>
        /// Quotes an argument for a new process's command line: inner quotes are escaped and the
        /// backslashes before a quote or the end doubled, so a"b gives "a\"b" and C:\dir\ gives
        /// "C:\dir\\".
        /// </summary>
        public static string QuoteArgument(this string argument)
        {
            return "\"" + Regex.Replace(Regex.Replace(argument, @"(\\*)""", @"$1$1\"""), @"(\\+)$", "$1$1") + "\"";
        }
    }
}
