/*
 * Runs a delegate on a control's UI thread through Control.Invoke, passing zero, one or two
 * arguments. The action overloads drop any exception. The InvokeF overloads cast the returned
 * object to TResult.
 */
using System;
using System.Windows.Forms;

namespace Simple.Forms
{
    public static class FormExppantion
    {
        public static void Invoke(this Control c, Action a)
        {
            try
            {
                // Any exception from Invoke or from the delegate is caught and discarded, so the
                // caller cannot tell whether the action ran.
                c.Invoke(a);
            }
            catch
            { }
        }

        public static void Invoke<T>(this Control c, Action<T> a, T arg)
        {
            try
            {
                c.Invoke(a, arg);
            }
            catch
            { }
        }

        public static void Invoke<T1, T2>(this Control c, Action<T1, T2> a, T1 arg1, T2 arg2)
        {
            try
            {
                c.Invoke(a, arg1, arg2);
            }
            catch
            { }
        }

        public static TResult InvokeF<TResult>(this Control c, Func<TResult> f)
        {
            try
            {
                // If the call or the cast throws, default(TResult) is returned instead, e.g. null
                // for a reference type or 0 for int, which looks the same as a real result.
                return (TResult)c.Invoke(f);
            }
            catch { return default(TResult); }
        }

        public static TResult InvokeF<T, TResult>(this Control c, Func<T, TResult> f, T arg)
        {
            try
            {
                return (TResult)c.Invoke(f, arg);
            }
            catch { return default(TResult); }
        }

        public static TResult InvokeF<T1, T2, TResult>(this Control c, Func<T1, T2, TResult> f, T1 arg1, T2 arg2)
        {
            try
            {
                return (TResult)c.Invoke(f, arg1, arg2);
            }
            catch { return default(TResult); }
        }
    }
}
