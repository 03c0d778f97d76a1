/*
 * Declares a component whose Init and shop item use request both have empty bodies, so calling
 * them sends nothing and never invokes the callback.
 */
using UnityEngine;
using SimpleJson;
using ZalviMex.NetworkData;

public class ConnectShopItem : MonoBehaviour
{
    #region Resources

    // Resources
    public ConnectShopItem()
    {
    }

    #endregion // Resources

    #region Public Methods

    // Public Methods
    public void Init()
    {
    }

    public void RequestShopItemUse(int inItemId, unitCharacter inTarget, int inToyPlace, System.Action<bool, ResponseShoptItemUse> inCallback)
    {
    }



    #endregion // Public Methods
}
