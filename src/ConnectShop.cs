/*
 * Posts a biscuit purchase request built by the caller through the baseConnect component on the
 * same GameObject and passes the raw reply to the callback; Init must run first to set the static
 * connection.
 */
using UnityEngine;

public class ConnectShop : MonoBehaviour
{
    private static baseConnect serverConnect;

    #region Resources

    // Resources
    public ConnectShop()
    {

    }

    #endregion // Resources

    #region Public Methods

    // Public Methods
    public void Init()
    {
        serverConnect = gameObject.GetComponent<baseConnect>();
    }

	public void DoBuyBiscuit(JSONObject _json, System.Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Shop, E_ConnectChoose.Shop_Biscuit, E_ConnectType.Post, _json, 
			(JSONObject _value) =>
			{
				_callback(_value);
			}, true
			);
	}
    #endregion // Public Methods
}
