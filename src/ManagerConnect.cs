/*
 * Builds the client's server-connection layer once. The first instance adds a base connection plus
 * one component per service to its own GameObject and publishes each through a static field, so
 * other code calls, for example, ManagerConnect.Login. Only after every component exists is Init
 * called on each service, in declaration order.
 */
using UnityEngine;

/// <summary>
/// 連線管理
/// </summary>
public class ManagerConnect : MonoBehaviour
{
    static baseConnect serverConnect = null;
    public static ConnectLogin Login;
    public static ConnectInfo Info;
    public static ConnectRevision Revision;
    public static ConnectItem Item;
    public static ConnectBattle Battle;
    public static ConnectEvent Event;
    public static ConnectMail Mail;
    public static ConnectShop Shop;
    public static ConnectFriendly Friendly;
    public static ConnectTool Tool;
    public static ConnectShopItem ShopItem;
    public static ConnectCharacter Character;
    public static ConnectActivityRankInfo ActivityRankingInfo;
    public static ConnectSyncEnterMap SyncEnterMap;
    public static ConnectGacha Gacha;
    public static ConnectFriend Friend;

    //----------------------------------------------------------------

    void Awake()
    {
        //建構server通訊
        if (serverConnect != null)
        {
            // serverConnect is static, so a second ManagerConnect returns here and the static
            // fields keep pointing at the first object's components.
            return;
        }

        serverConnect = gameObject.AddComponent<baseConnect>();

        Login = gameObject.AddComponent<ConnectLogin>();
        Info = gameObject.AddComponent<ConnectInfo>();
        Revision = gameObject.AddComponent<ConnectRevision>();
        Item = gameObject.AddComponent<ConnectItem>();
        Battle = gameObject.AddComponent<ConnectBattle>();
        Event = gameObject.AddComponent<ConnectEvent>();
        Mail = gameObject.AddComponent<ConnectMail>();
        Shop = gameObject.AddComponent<ConnectShop>();
        Friendly = gameObject.AddComponent<ConnectFriendly>();
        Tool = gameObject.AddComponent<ConnectTool>();
        ShopItem = gameObject.AddComponent<ConnectShopItem>();
        Character = gameObject.AddComponent<ConnectCharacter>();
        ActivityRankingInfo = gameObject.AddComponent<ConnectActivityRankInfo>();
        SyncEnterMap = gameObject.AddComponent<ConnectSyncEnterMap>();
        Gacha = gameObject.AddComponent<ConnectGacha>();
        Friend = gameObject.AddComponent<ConnectFriend>();

        // Init runs in a separate pass after all AddComponent calls, so each service's sibling
        // components are already present when it initialises. baseConnect itself gets no Init call
        // here.
        Login.Init();
        Info.Init();
        Revision.Init();
        Item.Init();
        Battle.Init();
        Event.Init();
        Mail.Init();
        Shop.Init();
        Friendly.Init();
        Tool.Init();
        ShopItem.Init();
        Character.Init();
        ActivityRankingInfo.Init();
        SyncEnterMap.Init();
        Gacha.Init();
        Friend.Init();
    }
}
