// Stand-in for ByteDance.Union.LGUser (ByteDance LightGame SDK): the signed-in user handed to the login success callback.
namespace ByteDance.Union
{
    public class LGUser
    {
        public string OpenID;
        public string NickName;
        public string Avatar;
        public string Mobile;
        public int LoginType;
        public bool IsLogin;
        public bool isRealNameVerified;
        public bool isAdult;
    }
}
