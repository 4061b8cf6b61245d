/// <summary>
/// An empty singleton controller that adds nothing beyond its base.
/// </summary>
public class PlayerMonitirCtrl : SingletonInstance<PlayerMonitirCtrl> {
}
