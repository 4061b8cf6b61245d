using System;

namespace ByteDance.Union
{
    using System;

    /// <summary>
    /// 支付或校验后的结果对象
    /// </summary>
    public class LightResultInfo
    {
        /// <summary>
        /// 校验结果创建时间
        /// </summary>
        public long CreateTime { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public String TradeNo { get; set; }
        /// <summary>
        /// AppStore Receipt 信息
        /// </summary>
        public String Receipt { get; set; }
        /// <summary>
        /// 商品ID
        /// </summary>
        public String ProductID { get; set; }
        /// <summary>
        /// 交易流水号
        /// </summary>
        public String TransactionID { get; set; }
        /// <summary>
        /// 原交易流水号
        /// </summary>
        public String OriginalTransactionID { get; set; }
        /// <summary>
        /// 其它校验参数
        /// </summary>
        public String OtherVerifyParams { get; set; }
        /// <summary>
        /// 是否为Ios自动校验
        /// </summary>
        public Boolean VerifyInForeground { get; set; }
        /// <summary>
        /// 交易时间
        /// </summary>
        public String TransactionDate { get; set; }
        /// <summary>
        /// 原交易时间
        /// </summary>
        public String OriginalTransactionDate { get; set; }
        /// <summary>
        /// CP订单号，游戏传过来的
        /// </summary>
        public String OutOrderNo { get; set; }
        /// <summary>
        /// 结果类型
        /// </summary>
        public int ResultType { get; set; }
        /// <summary>
        /// 支付状态码
        /// </summary>
        public int ErrorCode { get; set; }
        /// <summary>
        /// 支付状态信息
        /// </summary>
        public String ErrorMessage { get; set; }
    }
}
