namespace Simple.Forms
{
    /// <summary>
    /// SButton 的状态位读写，交给 Simple.Expansion。内部类，以免与 Simple.Expansion 同名冲突。
    /// </summary>
    internal static class Expansion
    {
        internal static bool GetStatus(IStatusble obj, int status)
        {
            return global::Simple.Expansion.GetStatus(obj, status);
        }

        internal static void SetStatus(IStatusble obj, int status, bool value)
        {
            global::Simple.Expansion.SetStatus(obj, status, value);
        }
    }
}
