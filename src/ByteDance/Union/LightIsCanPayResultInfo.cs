using System;

namespace ByteDance.Union
{
    using System;

    /// <summary>
    /// Says whether payment is possible. The code and message fields are meant for the case where
    /// it is.
    /// </summary>
    public class LightIsCanPayResultInfo
    {
        /// <summary>
        /// 是否可以支付
        /// </summary>
        public bool IsCanPay { get; set; }

        /// <summary>
        /// 可支付场景下的错误码
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// 可支付场景下的错误信息
        /// </summary>
        public String ErrorMessage { get;set; }
    }
}
