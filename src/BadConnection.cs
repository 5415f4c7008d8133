/*
 * Controls a connection-failure panel: Reconnect shows the loading screen, restarts the Photon
 * connection and hides the panel, while NoConnect only hides it.
 */
using UnityEngine;

public class BadConnection : MonoBehaviour {
    public static BadConnection self;
    public GameObject gameObject;

    private void Awake() {
        // The newest instance to wake becomes the static self, and the panel starts hidden.
        self = this;
        gameObject.SetActive( false );
    }

    public void Reconnect() {
        Loading.self.Open();
        PhotonNetwork.ConnectUsingSettings( "1.0" );
        SetActive( false );
    }

    public void NoConnect() {
        SetActive( false );
    }

    public void SetActive( bool val ) {
        gameObject.SetActive( val );
    }
}
