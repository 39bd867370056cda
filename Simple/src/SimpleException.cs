using System;

namespace Simple
{
    /// <summary>
    /// Simple的业务异常，以Name区分种类。
    /// </summary>
    public class SimpleException : Exception
    {
        public SimpleException(string message) : base(message) { }

        /// <summary>
        /// 异常名称。
        /// </summary>
        public string Name { get; set; }
    }
}
