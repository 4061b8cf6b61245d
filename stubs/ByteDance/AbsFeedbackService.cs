// Stand-in for ByteDance.Union.AbsFeedbackService and AndroidFeedbackService (ByteDance LightGame SDK): the feedback service, which the game never calls.
namespace ByteDance.Union
{
    public abstract class AbsFeedbackService
    {
    }

    public class AndroidFeedbackService : AbsFeedbackService
    {
    }
}
