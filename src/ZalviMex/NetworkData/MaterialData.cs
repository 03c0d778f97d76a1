/*
 * Material entry from the server: table id, uuid, held count and CountDiff.
 */
namespace ZalviMex.NetworkData
{
    public class MaterialData
    {
        public int material_id;	//素材Table的id
        public string material_uuid;//素材ID 
        public int material_count;	//持有素材數量
        public int CountDiff;
    }

}
