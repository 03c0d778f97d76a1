/*
 * Request to use a shop item on a character and toy place, and its reply with the error, remaining
 * takes and resulting buffs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalviMex.NetworkData
{
    public class RequestShopItemUse
    {
        public int id;
        public int character_id;
        public int toyplace;
    }

    public class ResponseShoptItemUse
    {
        public NetworkError error;
        public List<Take> take;
        public AwardBuffData character_buff;
        public BuffData buff;
        public int character_id;
    }

}
