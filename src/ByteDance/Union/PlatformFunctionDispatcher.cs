/*
 * Acts as the single access point for platform services: push, customer system, account, mediation
 * ads, redemption and feedback. Each getter creates its Android implementation the first time it
 * is called and caches it in a field. Later calls on the shared singleton therefore return the
 * same object. PrivacyTime is a plain holder for a year, month and day.
 */
using ByteDance.Union;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ByteDance.Union
{
    public class PlatformFunctionDispatcher : Singeton<PlatformFunctionDispatcher>
    {
        private AbsPushService _absPushService;
        
        private ICustomerSystemService _customerSystemService;
        
        private LGAbsAccountService _accountService;
        
        private AbsMediationAdService _absMediationAdService;

        private AbsRedemptonService _absRedemptonService;

        private AbsFeedbackService _absFeedbackService;

        public AbsPushService GetPushService()
        {
            if (_absPushService != null)
            {
                return _absPushService;
            }
            // Only the Android implementation is created here, whatever platform the game runs on.
            _absPushService = new AndroidPushService();
            
            return _absPushService;
        }

        public ICustomerSystemService GetCustomerSystemService()
        {
            if (_customerSystemService != null)
            {
                return _customerSystemService;
            }
            _customerSystemService = new AndroidCustomerSystemService();
                
            return _customerSystemService;
        }
        
        public LGAbsAccountService GetAccountService()
        {
            // The same lazy pattern in compact form: the assignment runs only when the field is
            // null, and its result is returned.
            return _accountService ?? (_accountService = new LG_Android_AccountService());
        }
        
        public AbsMediationAdService GetMediationAdService ()
        {
            return _absMediationAdService 
                   ?? (_absMediationAdService = new AndroidMediationAdService());
        }

        public AbsRedemptonService GetRedemptionService()
        {
            return _absRedemptonService ?? (_absRedemptonService = new AndroidRedemptionService());
        }

        public AbsFeedbackService GetFeedbackService()
        {
            return _absFeedbackService ?? (_absFeedbackService = new AndroidFeedbackService());
        }
    }

    // privacy policy date
    public class PrivacyTime
    {
        public int Year;
        public int Month;
        public int Day;

        public PrivacyTime(int year,int month,int day)
        {
            Year = year;
            Month = month;
            Day = day;
        }
    }
}
