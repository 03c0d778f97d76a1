/*
 * Fills its grid with the goods of one shop chosen by the serialized ShopMold: ShopA loads shop
 * 10001 and ShopB loads shop 10002.
 */
using System;
using UnityEngine;

public class Container_Shop : MonoBehaviour {    
    [SerializeField]
    private e_ShopMold ShopMold;

    private GridManager myGrid;

    private baseShop tempShop;

    void Awake() {
        myGrid = GetComponent<GridManager>();
    }

    /// <summary>
    /// 初始化商店格子
    /// </summary>
    public void InitShop() {
        switch (ShopMold) {
            case e_ShopMold.ShopA:
                tempShop = ManagerData.GameData.GetShop(10001);
                break;
            case e_ShopMold.ShopB:
                tempShop = ManagerData.GameData.GetShop(10002);
                break;
            // None, or any other value, returns without touching the grid, so the grid keeps the
            // children it had.
            default:
                return;  
        }
        myGrid.Create_Child(tempShop.Goods.Count);
        myGrid.Set_ShopItem(tempShop.Goods);
    }

    /// <summary>
    /// 商店種類
    /// </summary>
    private enum e_ShopMold {
        None,
        ShopA,
        ShopB,
    }
}
