/*
 * Result of a pre-payment check, holding an error code and message.
 */
using System;

namespace ByteDance.Union
{
    public class LightBeforePayInfo
    {
        /// <summary>
        ///     检查结果
        /// </summary>
        public int ErrorCode { get; set; }
        
        public String ErrorMessage { get; set; }
    }
}
