/*
 * Subclasses the AndroidPlugin EventHandler with empty overrides, so sign-in, saved-state, billing
 * and app-of-the-day callbacks are accepted and ignored; handling one means filling in its body.
 */
using AndroidPlugin;
public class MyEventHandler : EventHandler {

    public override void Mmusia_AppOfTheDayReady(string key) {
    }

    public override void GameServices_onSignInFailed() {
    }

    public override void GameServices_onSignInSucceeded() {
    }

    public override void GameServices_onStateConflict(int stateKey, string resolvedVersion, byte[] localData, byte[] serverData) {
    }

    public override void GameServices_onStateLoaded(int statusCode, int stateKey, byte[] data) {
    }

	
	public override void Inapp_onBillingSupported(string yesNo) {
	}
}
