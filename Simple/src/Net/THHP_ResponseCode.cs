namespace Simple.Net
{
    /// <summary>
    /// THHP 响应代码。
    /// </summary>
    public enum THHP_ResponseCode : short
    {
        /// <summary>成功</summary>
        Success = 0,
        /// <summary>继续等待下一帧</summary>
        Wait = 2,
        /// <summary>会话校验码失效</summary>
        SessionExpired = 6
    }
}
