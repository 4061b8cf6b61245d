/*
 * Declares a redemption-code service that can inquire about a code and confirm it; each operation
 * reports through a static error delegate taking an integer code and message, or a success
 * delegate taking a string.
 */
using System;

namespace ByteDance.Union
{
    public abstract class AbsRedemptonService
    {
        public static Action<int, string> Redemption_Inquire_OnError;

        public static Action<string> Redemption_Inquire_OnSuc;
            
        public static Action<int, string> Redemption_Confirm_OnError;

        public static Action<string> Redemption_Confirm_OnSuc;
        
        /**
         * 查询兑换码
         */
        public abstract void InquireRedeemCode(string code);
        
        /**
         * 确认兑换
         */
        public abstract void ConfirmRedeemCode(string code);
    }
}
