/*
 * Declares a handler delegate that takes one S2CMessgeBase message.
 */
namespace FakeClient {
  public delegate void ClientMsgHandleEvent(S2CMessgeBase ms);
}
